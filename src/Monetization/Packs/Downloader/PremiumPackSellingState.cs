/*
 * States of the premium-pack flow. The FromDiscount states duplicate the payment-URL and key-entry
 * states for the path that starts at DiscountOffer.
 */
namespace Monetization.Packs.Downloader
{
    public enum PremiumPackSellingState
    {
        Initial,
        Barrier,
        GiftStateRouter,
        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        EnterKey,
        EnterKeyTyping,
        DiscountOffer,
        OpenPayPalUrlFromDiscount,
        OpenFastSpringUrlFromDiscount,
        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed,
        GiftShow
    }
}
