/*
 * Supplies the shared checkout texts for the remove-branding offers, with one static instance per
 * variant created when the class is first used. All variants share one feature description; the
 * weekly and monthly ones add a renewal footer and the others leave it empty. Titles come from
 * shopping-cart resources rather than from the checkout resources used by most other packs.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.Stripe
{
    public static class StripeCheckoutRemoveBrandingTextProviders
    {
        public static IStripeCheckoutTextProvider OneWeek { get; } = new OneWeekSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider OneMonth { get; } = new OneMonthSubscriptionTextProvider();
        public static IStripeCheckoutTextProvider Unlimited { get; } = new UnlimitedTextProvider();
        /// <summary>
        /// The factory maps the remove-branding sale product to this instance.
        /// </summary>
        public static IStripeCheckoutTextProvider Sale { get; } = new SaleTextProvider();

        public class OneWeekSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.RemoveBrandingStripeShoppingCartWeekTitle;
            public override string Description => Resources.Monetization.RemoveBrandingStripeShoppingCartFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneWeekSubscriptionRenewLabel;
        }

        public class OneMonthSubscriptionTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.RemoveBrandingStripeShoppingCartMonthTitle;
            public override string Description => Resources.Monetization.RemoveBrandingStripeShoppingCartFeatures;
            public override string CheckoutFooter => Resources.Monetization.StripeCheckoutOneMonthSubscriptionRenewLabel;
        }

        public class UnlimitedTextProvider : StripeCheckoutTextProviderBase
        {
            public override string Title => Resources.Monetization.RemoveBrandingStripeShoppingCartUnlimitedTitle;
            public override string Description => Resources.Monetization.RemoveBrandingStripeShoppingCartFeatures;
            /// <summary>
            /// The footer is empty, as it is for the sale variant below.
            /// </summary>
            public override string CheckoutFooter => string.Empty;
        }

        public class SaleTextProvider : StripeCheckoutTextProviderBase
        {
            /// <summary>
            /// The sale variant reuses the exit-offer title resource, so editing that string also
            /// changes what sale buyers see.
            /// </summary>
            public override string Title => Resources.Monetization.RemoveBrandingStripeShoppingCartExitOfferTitle;
            public override string Description => Resources.Monetization.RemoveBrandingStripeShoppingCartFeatures;
            public override string CheckoutFooter => string.Empty;
        }
    }
}
