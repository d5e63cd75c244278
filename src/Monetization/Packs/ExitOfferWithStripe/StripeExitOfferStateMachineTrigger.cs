/*
 * Triggers accepted by StripeExitOfferSaleStateMachine; one not permitted in the current state
 * makes Fire throw. PayPalTabOpened is the only trigger explicitly ignored in a state rather than
 * rejected.
 */
namespace Monetization.Packs.ExitOfferWithStripe
{
    public enum StripeExitOfferStateMachineTrigger
    {
        OfferPayPalButtonClicked,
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
        CardPreCheckFail,
        OfferStripeButtonClicked,
        PayPalTabOpened,
        PayPalTabClosed
    }
}
