/*
 * Triggers for the premium-pack machine, including three gift triggers for skipping, showing and
 * finishing the gift step.
 */
namespace Monetization.Packs.Downloader
{
    public enum PremiumPackStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        UrlOpened,
        BarrierShow,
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
        GiftSkip,
        GiftShow,
        GiftWasShown
    }
}
