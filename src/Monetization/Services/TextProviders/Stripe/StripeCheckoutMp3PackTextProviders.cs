/*
 * Provides the four shared checkout text providers for the MP3 pack: one week, one month,
 * unlimited and sale. Each is created once, when the static class is first used, and the factory
 * hands it out for the matching product. Every variant uses the same feature description, and only
 * the weekly and monthly ones add a renewal footer.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
    public static class StripeCheckoutMp3PackTextProviders
    {
        public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();
        /// <summary>
        /// The factory maps the MP3 sale product to this instance, which has an empty footer like
        /// the unlimited one.
        /// </summary>
        public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

        public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutMp3PackOneWeekTitle;
            public override string Description => Resources.Monetization.StripeCheckoutMp3PackFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
        }

        public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutMp3PackOneMonthTitle;
            public override string Description => Resources.Monetization.StripeCheckoutMp3PackFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
        }

        public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutMp3PackUnlimitedTitle;
            public override string Description => Resources.Monetization.StripeCheckoutMp3PackFeatures;
            /// <summary>
            /// The footer is empty rather than null, so a caller that displays it directly still
            /// gets a string.
            /// </summary>
            public override string CheckoutFooter => string.Empty;
        }

        public class SaleTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutMp3PackSaleTitle;
            public override string Description => Resources.Monetization.StripeCheckoutMp3PackFeatures;
            public override string CheckoutFooter => string.Empty;
        }
    }
}
