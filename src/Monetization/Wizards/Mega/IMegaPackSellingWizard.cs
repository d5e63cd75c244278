/*
 * Mega pack wizard: Start begins it, and it handles offer, close and enter-key results and raises
 * Completed.
 */
using System;
using Monetization.Packs.Mega;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.Mega
{
    public interface IMegaPackSellingWizard :
        IOfferResultHandler,
        ICloseHandler,
        IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();
    }
}
