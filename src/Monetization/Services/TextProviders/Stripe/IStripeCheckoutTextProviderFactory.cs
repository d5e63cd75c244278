/*
 * Picks the checkout text provider that matches the given offer.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.Stripe
{
    public interface IStripeCheckoutTextProviderFactory
    {
        IStripeCheckoutTextProvider GetTextProvider(IOffer offer);
    }
}
