/*
 * Three-way outcome of a Stripe completion: success, a Stripe-side error, or any other error.
 */
namespace Monetization.Payments.Stripe
{

    public enum CompletionResult
    {
        Success,
        StripeError,
        Error
    }
}
