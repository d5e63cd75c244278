/*
 * Lists the twenty states of the MP3 pack sale. Each FromDiscount member is a separate state for
 * the same cart, PayPal tab, payment or key entry step when that step is reached from
 * DiscountOffer.
 */
namespace Monetization.Packs.Mp3Pack
{
    public enum Mp3PackSellingState
    {
        Initial,
        Offer,
        OpenPayPalShoppingCart,
        StripeShoppingCart,
        OpenReferalUrl,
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
