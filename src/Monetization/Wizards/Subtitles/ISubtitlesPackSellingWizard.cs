/*
 * Subtitles pack wizard: Start begins it, and it handles offer, close and enter-key results. It
 * exposes SubtitlesPackSellingState and raises Completed.
 */
using System;
using Monetization.Packs.Subtitles;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.Subtitles
{
    public interface ISubtitlesPackSellingWizard :
        IOfferResultHandler,
        ICloseHandler,
        IEnterKeyResultHandler
    {
        event Action Completed;

        void Start();

        SubtitlesPackSellingState State { get; }
    }
}
