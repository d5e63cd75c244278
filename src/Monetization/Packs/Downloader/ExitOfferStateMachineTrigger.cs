/*
 * Triggers passed to the exit-offer state machine's Fire: user clicks, key typing, screen-show
 * notices and payment results. Which of them are accepted depends on the current
 * ExitOfferSellingState.
 */
namespace Monetization.Packs.Downloader
{
    public enum ExitOfferStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        UrlOpened,
        OfferShow,
        OfferAlreadyHaveKeyClicked,
        CloseClicked,
        EnterKeyTyping,
        EnterKeyGetKey,
        EnterKeyAccept,
        EnterKeyInstalledShow,
        SuccessDialogOkClicked,
        SuccessDialogShow,
        CompletedEventFired,
        PayClicked,
        PaymentProcessSuccessful,
        PaymentProcessFail,
        CardPreCheckFail
    }
}
