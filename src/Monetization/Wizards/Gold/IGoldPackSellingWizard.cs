/*
 * Gold pack wizard: Start begins it, and it handles offer, close and enter-key results. It exposes
 * GoldPackSellingState and raises Completed.
 */
using System;
using Monetization.Packs.Gold;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.Gold
{
    public interface IGoldPackSellingWizard :
        IOfferResultHandler,
        ICloseHandler,
        IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();

        GoldPackSellingState State { get; }
    }
}
