/*
 * Keeps one shared checkout text provider for each of the three mega pack offers, built when the
 * class is first used. The one-month and six-month variants carry matching renewal labels in their
 * footer, and the unlimited one has an empty footer. All three share a single feature description.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
    public static class StripeCheckoutMegaPackTextProviders
    {
        /// <summary>
        /// The factory returns these exact instances, so every lookup for the same mega pack
        /// product gets the same object.
        /// </summary>
        public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider SixMonths { get; } = new SixMonthsSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();

        public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.MegaPackStripeShoppingCartMonthTitle;
            public override string Description => Resources.Monetization.MegaPackStripeShoppingCartFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
        }

        public class SixMonthsSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.MegaPackStripeShoppingCartSixMonthsTitle;
            public override string Description => Resources.Monetization.MegaPackStripeShoppingCartFeatures;
            /// <summary>
            /// Among the providers shown, only this variant uses the six-month renewal label.
            /// </summary>
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutSixMonthSubscriptionRenewLabel;
        }

        public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.MegaPackStripeShoppingCartUnlimitedTitle;
            public override string Description => Resources.Monetization.MegaPackStripeShoppingCartFeatures;
            public override string CheckoutFooter => string.Empty;
        }
    }
}
