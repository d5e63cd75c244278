/*
 * Lists the nineteen states of the super speed pack sale, with the same names as the web pack
 * states.
 */
namespace Monetization.Packs.SuperSpeed
{
    public enum SuperSpeedPackSellingState
    {
        Initial,
        Offer,
        OpenPayPalShoppingCart,
        StripeShoppingCart,
        /// <summary>
        /// PaymentProcessing comes fifth here but near the end in the other pack state enums, so
        /// numeric values do not line up across those enums.
        /// </summary>
        PaymentProcessing,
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
        PaymentProcessingFromDiscount,
        OpenPayPalTab,
        OpenPayPalTabFromDiscount

    }
}
