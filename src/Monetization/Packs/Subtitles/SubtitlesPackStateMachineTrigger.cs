/*
 * Names the nineteen triggers for ISubtitlesPackStateMachine.Fire. They are the same members in
 * the same order as the Mega and web trigger enums, so their underlying values line up.
 */
namespace Monetization.Packs.Subtitles
{
    public enum SubtitlesPackStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferStripeButtonClicked,
        ShoppingCartOpened,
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
        CardPreCheckFail,
        PaymentProcessFail,
        PayPalTabOpened,
        PayPalTabClosed
    }
}
