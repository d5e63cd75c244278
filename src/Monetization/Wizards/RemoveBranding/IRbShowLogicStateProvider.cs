/*
 * Tracks whether the offer was shown; OfferDisplayed records a display.
 */
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.RemoveBranding
{
    public interface IRbShowLogicStateProvider
    {
        bool OfferWasShown { get; }

        void OfferDisplayed();
    }
}
