/*
 * Gives every checkout text provider the same error, success and loading popup texts, which are
 * read once when each instance is built, and leaves the title, description and footer to each
 * subclass.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
    public abstract class StripeCheckoutTextProviderBase : IStripeCheckoutTextProvider
    {
        public string ErrorPopupText { get; } = Resources.Monetization.StripeCheckoutFailMessageBox;
        public string SuccessPopupText { get; } = Resources.Monetization.StripeCheckoutSuccessMessageBox;
        public string LoadingPopupText { get; } = Resources.Monetization.StripeCheckoutLoadingMessageBox;

        public abstract string Title { get; }
        public abstract string Description { get; }
        public abstract string CheckoutFooter { get; }
    }
}
