/*
 * Exit-offer pack wizard: Start begins it, and it acts as offer, close and enter-key handler. It
 * reports Completed, OfferDeclined and OfferAccepted.
 */
using System;
using Monetization.ResultHandlers;


namespace Monetization.Wizards.ExitOffer
{
    public interface IPackThroughExitOfferSellingWizard :
        IOfferResultHandler,
        ICloseHandler,
        IEnterKeyResultHandler
    {
        event Action Completed;

        event Action OfferDeclined;

        event Action OfferAccepted;

        void Start();
    }
}
