/*
 * Names the twenty triggers for IRemoveBrandingPackStateMachine.Fire. Its cart trigger is
 * PayPalShoppingCartOpened, and PaymentProcessFail comes before CardPreCheckFail, so casting by
 * number between this enum and the MP3 trigger enum would mismatch members.
 */
namespace Monetization.Packs.RemoveBranding
{
    public enum RemoveBrandingPackStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferStripeButtonClicked,
        PayPalShoppingCartOpened,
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
        PayClicked,
        PaymentProcessSuccessful,
        PaymentProcessFail,
        CardPreCheckFail,
        PayPalTabOpened,
        PayPalTabClosed
    }
}
