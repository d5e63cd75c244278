/*
 * Picks the checkout text provider for an offer by switching on its product value and returning
 * one of the shared static instances from the pack provider classes. Repeated calls for the same
 * product return the same object. A product with no case here yields null, so callers must check
 * the result before they read any text.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.Stripe
{
    public class StripeCheckoutTextProviderFactory : IStripeCheckoutTextProviderFactory
    {
        /// <summary>
        /// The method reads offer.Product without a null check, so a null offer throws
        /// NullReferenceException. For example, an offer whose product is MegaPackSixMonths gets
        /// the mega pack six-month provider, whose footer is the six-month renewal label.
        /// </summary>
        public IStripeCheckoutTextProvider GetTextProvider(IOffer offer)
        {
            switch (offer.Product)
            {
                // The gold pack products map to five variants, including an exit offer that has
                // its own feature text.
                case Payments.Products.GoldPackOneWeek:
                    return StripeCheckoutGoldPackTextProviders.OneWeek;

                case Payments.Products.GoldOneMonth:
                    return StripeCheckoutGoldPackTextProviders.OneMonth;

                case Payments.Products.GoldAllAccess:
                    return StripeCheckoutGoldPackTextProviders.Unlimited;

                case Payments.Products.GoldSale:
                    return StripeCheckoutGoldPackTextProviders.Sale;

                case Payments.Products.GoldPackExitOffer:
                    return StripeCheckoutGoldPackTextProviders.Exit;

                case Payments.Products.SuperSpeedPackOneWeek:
                    return StripeCheckoutSuperSpeedPackTextProviders.OneWeek;

                case Payments.Products.SuperSpeedOneMonth:
                    return StripeCheckoutSuperSpeedPackTextProviders.OneMonth;

                case Payments.Products.SuperSpeedSalePack:
                    return StripeCheckoutSuperSpeedPackTextProviders.Sale;

                case Payments.Products.SuperSpeedAllAccess:
                    return StripeCheckoutSuperSpeedPackTextProviders.Unlimited;

                // Here the monthly case comes before the weekly one; the order does not matter,
                // because each case returns at once.
                case Payments.Products.RemoveBrandingOneMonth:
                    return StripeCheckoutRemoveBrandingTextProviders.OneMonth;

                case Payments.Products.RemoveBrandingOneWeek:
                    return StripeCheckoutRemoveBrandingTextProviders.OneWeek;

                case Payments.Products.RemoveBrandingSalePack:
                    return StripeCheckoutRemoveBrandingTextProviders.Sale;

                case Payments.Products.RemoveBrandingAllAccess:
                    return StripeCheckoutRemoveBrandingTextProviders.Unlimited;

                case Payments.Products.MegaPackOneMonth:
                    return StripeCheckoutMegaPackTextProviders.OneMonth;

                case Payments.Products.MegaPackSixMonths:
                    return StripeCheckoutMegaPackTextProviders.SixMonths;

                case Payments.Products.MegaPackAllAccess:
                    return StripeCheckoutMegaPackTextProviders.Unlimited;

                // These web pack products map to the Stripe web pack providers, not to the
                // pack-form text provider used for purchase forms.
                case Payments.Products.WebPackOneWeek:
                    return StripeCheckoutWebPackTextProviders.OneWeek;

                case Payments.Products.WebPackOneMonth:
                    return StripeCheckoutWebPackTextProviders.OneMonth;

                case Payments.Products.WebSalePack:
                    return StripeCheckoutWebPackTextProviders.Sale;

                case Payments.Products.WebPackAllAccess:
                    return StripeCheckoutWebPackTextProviders.Unlimited;

                case Payments.Products.SubtitlesPackOneWeek:
                    return StripeCheckoutSubtitlesPackTextProviders.OneWeek;

                case Payments.Products.SubtitlesPackOneMonth:
                    return StripeCheckoutSubtitlesPackTextProviders.OneMonth;

                case Payments.Products.SubtitlesPackSalePack:
                    return StripeCheckoutSubtitlesPackTextProviders.Sale;

                case Payments.Products.SubtitlesPackAllAccess:
                    return StripeCheckoutSubtitlesPackTextProviders.Unlimited;

                case Payments.Products.MP3PackOneWeek:
                    return StripeCheckoutMp3PackTextProviders.OneWeek;

                case Payments.Products.MP3PackOneMonth:
                    return StripeCheckoutMp3PackTextProviders.OneMonth;

                case Payments.Products.MP3SalePack:
                    return StripeCheckoutMp3PackTextProviders.Sale;

                case Payments.Products.MP3PackAllAccess:
                    return StripeCheckoutMp3PackTextProviders.Unlimited;
                // The super sale pack has only an unlimited variant.
                case Payments.Products.SuperSalePackAllAccess:
                    return StripeCheckoutSuperSalePackTextProviders.Unlimited;


                // Any other product returns null rather than throwing; a new product needs both a
                // case here and a provider instance.
                default:
                    return null;
            }
        }
    }
}
