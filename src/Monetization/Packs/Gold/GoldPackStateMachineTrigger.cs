/*
 * Triggers for the gold-pack machine. Beyond clicks and key entry, it includes Stripe payment
 * results, PayPal tab open and close, and OpenedReferalUrl and EnterKeyGetFreeKey, which no other
 * trigger set here has.
 */
namespace Monetization.Packs.Gold
{
    public enum GoldPackStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferStripeButtonClicked,
        ShoppingCartOpened,
        OfferShow,
        OfferAlreadyHaveKeyClicked,
        CloseClicked,
        EnterKeyTyping,
        EnterKeyGetKey,
        EnterKeyGetFreeKey,
        EnterKeyAccept,
        EnterKeyInstalledShow,
        SuccessDialogOkClicked,
        SuccessDialogShow,
        CompletedEventFired,
        OpenedReferalUrl,
        PayClicked,
        PaymentProcessSuccessful,
        CardPreCheckFail,
        PaymentProcessFail,
        PayPalTabOpened,
        PayPalTabClosed
    }
}
