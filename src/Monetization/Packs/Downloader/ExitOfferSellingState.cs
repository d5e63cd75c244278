/*
 * States of the exit-offer purchase flow, from Initial through offer, payment URLs, key entry and
 * success to Completed.
 */
namespace Monetization.Packs.Downloader
{
    public enum ExitOfferSellingState
    {
        Initial,
        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        EnterKey,
        EnterKeyTyping,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed
    }
}
