/*
 * Fvd super-sale wizard: Start begins it, and it handles offer, close and enter-key results. It
 * exposes FvdSuperSalePackSellingState and raises Completed.
 */
using System;
using Monetization.Packs.SuperSale;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.SuperSale
{
    public interface IFvdSuperSalePackSellingWizard :
        IOfferResultHandler,
        ICloseHandler,
        IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();

        FvdSuperSalePackSellingState State { get; }
    }
}
