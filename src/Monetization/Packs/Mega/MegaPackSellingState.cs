/*
 * Lists the twelve states of a Mega pack sale: offer, PayPal or Stripe checkout, payment
 * processing, key entry, success and completion.
 */
namespace Monetization.Packs.Mega
{
    public enum MegaPackSellingState
    {
        Initial,
        Offer,
        OpenPayPalShoppingCart,
        StripeShoppingCart,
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
