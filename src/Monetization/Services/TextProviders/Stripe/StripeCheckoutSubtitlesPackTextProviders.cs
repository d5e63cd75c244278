/*
 * Provides one shared checkout text provider for each subtitles pack variant: one week, one month,
 * unlimited and sale. The instances are created once, when the class is first used, and the
 * factory returns them for the four subtitles products. All four share the same feature text, and
 * only the weekly and monthly variants show a renewal label in the footer.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
    public static class StripeCheckoutSubtitlesPackTextProviders
    {
        /// <summary>
        /// These are get-only auto-properties with initializers, so no instance can be replaced
        /// after the type is initialized.
        /// </summary>
        public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();
        public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

        public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutSubtitlesPackOneWeekTitle;
            public override string Description => Resources.Monetization.StripeCheckoutSubtitlesPackFeatures;
            /// <summary>
            /// The weekly packs share one renewal label, so a change to it appears in all of them.
            /// </summary>
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
        }

        public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutSubtitlesPackOneMonthTitle;
            public override string Description => Resources.Monetization.StripeCheckoutSubtitlesPackFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
        }

        public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutSubtitlesPackUnlimitedTitle;
            public override string Description => Resources.Monetization.StripeCheckoutSubtitlesPackFeatures;
            public override string CheckoutFooter => string.Empty;
        }

        public class SaleTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.StripeCheckoutSubtitlesPackSaleTitle;
            public override string Description => Resources.Monetization.StripeCheckoutSubtitlesPackFeatures;
            public override string CheckoutFooter => string.Empty;
        }
    }
}
