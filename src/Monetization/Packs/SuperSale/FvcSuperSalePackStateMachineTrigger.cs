/*
 * Names the nineteen triggers of the FVC super sale. There is no OfferShow or EnterKeyGetKey; key
 * entry has EnterKeyGetFreeKey instead, and OpenedReferalUrl is included.
 */
namespace Monetization.Packs.SuperSale
{
    public enum FvcSuperSalePackStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferStripeButtonClicked,
        ShoppingCartOpened,
        OfferAlreadyHaveKeyClicked,
        CloseClicked,
        EnterKeyTyping,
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
