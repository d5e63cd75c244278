/*
 * Exposes the single checkout text provider for the super sale pack, an unlimited variant created
 * on first use, with its own title and features and an empty footer.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
    public static class StripeCheckoutSuperSalePackTextProviders
    {
        public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

        public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutSuperSalePackUnlimitedTitle;
            public override string Description => Resources.Monetization.StripeCheckoutSuperSalePackFeatures;
            public override string CheckoutFooter => string.Empty;
        }
    }
}
