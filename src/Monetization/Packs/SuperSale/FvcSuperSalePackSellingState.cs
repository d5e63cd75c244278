/*
 * Lists the twelve states of the FVC super sale. Unlike the other pack sales it has no Offer or
 * discount states, but it adds OpenReferalUrl.
 */
namespace Monetization.Packs.SuperSale
{
    public enum FvcSuperSalePackSellingState
    {
        Initial,
        OpenPayPalShoppingCart,
        StripeShoppingCart,
        OpenReferalUrl,
        EnterKey,
        EnterKeyTyping,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed,
        PaymentProcessing,
        OpenPayPalTab
    }
}
