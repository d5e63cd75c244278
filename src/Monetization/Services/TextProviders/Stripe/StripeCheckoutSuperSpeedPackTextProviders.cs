/*
 * Holds the four shared checkout text providers for the super speed pack, built when the class is
 * first used and returned by the factory for the matching products. Each variant overrides only
 * the title, description and footer, and it inherits the popup texts from the base. All four share
 * one feature description, and only the weekly and monthly variants show a renewal footer.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
    public static class StripeCheckoutSuperSpeedPackTextProviders
    {
        public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();
        /// <summary>
        /// The factory maps the super speed sale product here; the order of cases in its switch has
        /// no effect, because each case returns.
        /// </summary>
        public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

        public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutSuperSpeedOneWeekTitle;
            public override string Description => Resources.Monetization.StripeCheckoutSuperSpeedFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
        }

        public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutSuperSpeedOneMonthTitle;
            public override string Description => Resources.Monetization.StripeCheckoutSuperSpeedFeatures;
            /// <summary>
            /// This is the same monthly renewal label that every other one-month variant uses.
            /// </summary>
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
        }

        public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutSuperSpeedUnlimitedTitle;
            public override string Description => Resources.Monetization.StripeCheckoutSuperSpeedFeatures;
            public override string CheckoutFooter => string.Empty;
        }

        public class SaleTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutSuperSpeedSaleTitle;
            public override string Description => Resources.Monetization.StripeCheckoutSuperSpeedFeatures;
            public override string CheckoutFooter => string.Empty;
        }
    }
}
