/*
 * Triggers for the infinite-pack machine; key edits arrive as EnterKeyKeyChanged, where the other
 * trigger sets use EnterKeyTyping.
 */
namespace Monetization.Packs
{
    public enum InfinitePackStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        UrlOpened,
        OfferShow,
        BarrierShow,
        OfferAlreadyHaveKeyClicked,
        CloseClicked,
        EnterKeyKeyChanged,
        EnterKeyGetKey,
        EnterKeyAccept,
        EnterKeyInstalledShow,
        SuccessDialogOkClicked,
        SuccessDialogShow,
        CompletedEventFired
    }
}
