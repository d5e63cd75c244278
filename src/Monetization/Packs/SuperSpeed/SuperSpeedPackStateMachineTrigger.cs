/*
 * Names the nineteen triggers for ISuperSpeedPackStateMachine.Fire. Like the remove-branding enum
 * it uses PayPalShoppingCartOpened, but it has no EnterKeyGetFreeKey.
 */
namespace Monetization.Packs.SuperSpeed
{
    public enum SuperSpeedPackStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferStripeButtonClicked,
        PayPalShoppingCartOpened,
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
        PayPalTabOpened,
        PayPalTabClosed
    }
}
