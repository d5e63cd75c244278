/*
 * Holds one shared checkout text provider for each gold pack offer variant, each created once when
 * the static class is first used and exposed through a get-only property. Each nested class
 * overrides only the title, description and footer of the common base, and the popup texts come
 * from that base. The subscription variants show a renewal label in the footer, while the
 * unlimited, sale and exit variants return an empty footer.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
    public static class StripeCheckoutGoldPackTextProviders
    {
        /// <summary>
        /// The factory hands these same instances to every caller, so they hold no per-purchase
        /// state.
        /// </summary>
        public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();
        public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();
        public static IStripeCheckoutTextProvider Exit { get; } = new ExitTextProvider();

        public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutGoldPackOneWeekTitle;
            public override string Description => Resources.Monetization.StripeCheckoutGoldPackFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
        }

        public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutGoldPackOneMonthTitle;
            public override string Description => Resources.Monetization.StripeCheckoutGoldPackFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
        }

        public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutGoldPackUnlimitedTitle;
            public override string Description => Resources.Monetization.StripeCheckoutGoldPackFeatures;
            /// <summary>
            /// The footer is an empty string rather than null, so a caller can show it without a
            /// null check.
            /// </summary>
            public override string CheckoutFooter => string.Empty;
        }

        public class SaleTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutGoldPackSaleTitle;
            public override string Description => Resources.Monetization.StripeCheckoutGoldPackFeatures;
            public override string CheckoutFooter => string.Empty;
        }

        public class ExitTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutGoldPackExitOfferTitle;
            /// <summary>
            /// The exit offer is the only gold variant with its own feature list; the other four
            /// share one.
            /// </summary>
            public override string Description => Resources.Monetization.StripeCheckoutGoldPackExitOfferFeatures;
            public override string CheckoutFooter => string.Empty;
        }
    }
}
