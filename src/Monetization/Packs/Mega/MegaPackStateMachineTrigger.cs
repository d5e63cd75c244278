/*
 * Names the nineteen triggers of the Mega pack sale: offer and dialog clicks, dialog shows, key
 * entry steps, payment results, and a PayPal tab opening and closing. Members take values from 0
 * in declaration order.
 */
namespace Monetization.Packs.Mega
{
    public enum MegaPackStateMachineTrigger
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
