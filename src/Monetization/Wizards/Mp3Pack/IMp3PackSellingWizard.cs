/*
 * Mp3 pack wizard: Start begins it, and it handles offer, close and enter-key results. It exposes
 * Mp3PackSellingState and raises Completed.
 */
using System;
using Monetization.Packs.Mp3Pack;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.Mp3Pack
{
    public interface IMp3PackSellingWizard :
        IOfferResultHandler,
        ICloseHandler,
        IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();

        Mp3PackSellingState State { get; }
    }
}
