/*
 * Lists the nineteen states of the remove-branding pack sale. The FromDiscount members repeat the
 * cart, PayPal tab, payment and key entry states as distinct states for the discount path.
 */
namespace Monetization.Packs.RemoveBranding
{
    public enum RemoveBrandingPackSellingState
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
