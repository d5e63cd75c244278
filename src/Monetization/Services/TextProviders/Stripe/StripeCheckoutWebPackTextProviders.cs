/*
 * Supplies the web pack's four shared checkout text providers, one week, one month, unlimited and
 * sale, each created once when the class is first used. The factory returns them for the web pack
 * products. All four share one feature description; the weekly and monthly ones carry renewal
 * footers, and the unlimited and sale ones return an empty string.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
    public static class StripeCheckoutWebPackTextProviders
    {
        /// <summary>
        /// The instances are shared across all checkouts, but their title, description and footer
        /// are read from the resources on each property access rather than stored.
        /// </summary>
        public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();
        public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

        public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutWebPackOneWeekTitle;
            public override string Description => Resources.Monetization.StripeCheckoutWebPackFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
        }

        public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutWebPackOneMonthTitle;
            public override string Description => Resources.Monetization.StripeCheckoutWebPackFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
        }

        public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutWebPackUnlimitedTitle;
            public override string Description => Resources.Monetization.StripeCheckoutWebPackFeatures;
            public override string CheckoutFooter => string.Empty;
        }

        public class SaleTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutWebPackSaleTitle;
            /// <summary>
            /// The sale variant shares the unlimited variant's feature text and empty footer but
            /// has its own title.
            /// </summary>
            public override string Description => Resources.Monetization.StripeCheckoutWebPackFeatures;
            public override string CheckoutFooter => string.Empty;
        }
    }
}
