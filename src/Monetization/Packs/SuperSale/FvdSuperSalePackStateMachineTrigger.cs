/*
 * Names the fifteen triggers of the FVD super sale. The PayPal and FastSpring offer clicks are
 * followed by a single UrlOpened trigger, and there are no card payment or PayPal tab triggers.
 */
namespace Monetization.Packs.SuperSale
{
    public enum FvdSuperSalePackStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        UrlOpened,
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
        OpenedReferalUrl
    }
}
