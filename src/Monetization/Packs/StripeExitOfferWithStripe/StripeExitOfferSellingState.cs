/*
 * Lists the twelve states of the Stripe exit offer sale. PayPal is reached through OpenPayPalUrl
 * and OpenPayPalTab, and there are no discount states.
 */
namespace Monetization.Packs.StripeExitOfferWithStripe
{
    public enum StripeExitOfferSellingState
    {
        Initial,
        Offer,
        OpenPayPalUrl,
        EnterKey,
        EnterKeyTyping,
        StripeShoppingCart,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed,
        PaymentProcessing,
        OpenPayPalTab
    }
}
