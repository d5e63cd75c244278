/*
 * Names the twenty-one triggers passed to IMp3PackStateMachine.Fire. Beside the Mega set it adds
 * EnterKeyGetFreeKey and OpenedReferalUrl, and values follow declaration order from 0.
 */
namespace Monetization.Packs.Mp3Pack
{
    public enum Mp3PackStateMachineTrigger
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
