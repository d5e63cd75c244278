/*
 * Infinite pack wizard that starts with or without a barrier and also handles barrier results. It
 * shows the installed-key screen on demand and raises Completed.
 */
using System;
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IInfinitePackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IBarrierHandler
    {
        void StartWithoutBarrier();

        void Start();

        void ShowEnterKeyInstalled();

        event Action Completed;
    }
}
