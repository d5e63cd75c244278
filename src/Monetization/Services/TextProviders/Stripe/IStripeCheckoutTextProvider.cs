/*
 * Texts for Stripe checkout: title, description, footer, and popup messages for loading, success
 * and error.
 */
namespace Monetization.Services.TextProviders.Stripe
{
    public interface IStripeCheckoutTextProvider
    {
        string Title { get; }

        string Description { get; }

        string CheckoutFooter { get; }

        string ErrorPopupText { get; }

        string SuccessPopupText { get; }

        string LoadingPopupText { get; }
    }
}
