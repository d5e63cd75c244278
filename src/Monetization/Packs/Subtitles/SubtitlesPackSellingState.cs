/*
 * Lists the nineteen states of the subtitles pack sale. FromDiscount copies of the cart, PayPal
 * tab, payment and key entry states track the discount path separately.
 */
namespace Monetization.Packs.Subtitles
{
    public enum SubtitlesPackSellingState
    {
        Initial,
        Offer,
        OpenPayPalShoppingCart,
        StripeShoppingCart,
        EnterKey,
        EnterKeyTyping,
        DiscountOffer,
        OpenPayPalShoppingCartFromDiscount,
        StripeShoppingCartFromDiscount,
        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed,
        PaymentProcessing,
        PaymentProcessingFromDiscount,
        OpenPayPalTab,
        OpenPayPalTabFromDiscount
    }
}
