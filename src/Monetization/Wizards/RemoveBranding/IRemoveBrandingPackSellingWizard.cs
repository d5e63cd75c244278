/*
 * Remove-branding pack wizard: Start begins it, and it handles offer, close and enter-key results
 * and exposes its state. It announces Started and Completed, and Completed carries the purchase
 * form source.
 */
using System;
using Monetization.Packs.RemoveBranding;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.RemoveBranding
{
    public interface IRemoveBrandingPackSellingWizard :
        IOfferResultHandler,
        ICloseHandler,
        IEnterKeyResultHandler
    {
        event Action<RemoveBrandingPackPurchaseFormSource> Completed;
        event Action Started;

        void Start();

        RemoveBrandingPackSellingState State { get; }
    }
}
