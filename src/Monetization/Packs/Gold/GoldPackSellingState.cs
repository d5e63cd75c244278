/*
 * States of the gold-pack selling flow, covering PayPal and Stripe carts, a referral link, key
 * entry and a discount offer. The PayPal cart, Stripe cart, PayPal tab, payment-processing and
 * key-entry states each have a FromDiscount twin.
 */
namespace Monetization.Packs.Gold
{
    public enum GoldPackSellingState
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
