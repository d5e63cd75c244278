/*
 * Declares a selling wizard that also handles offer, close, enter-key, barrier and gift results,
 * with two ways to start, a completion event and readable state.
 */
using System;
using Monetization.Packs.Downloader;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.Downloader
{
    /// <summary>
    /// The wizard is also an IGiftHandler.
    /// </summary>
    public interface IPremiumPackSellingWizard :
        IOfferResultHandler,
        ICloseHandler,
        IEnterKeyResultHandler,
        IBarrierHandler,
        IGiftHandler
    {
        /// <summary>
        /// Carries no arguments, so a subscriber learns nothing about the outcome from the event
        /// itself.
        /// </summary>
        event Action Completed;

        void Start();

        void StartWithBarrier();

        PremiumPackSellingState State { get; }
    }
}
