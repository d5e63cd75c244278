/*
 * Builds a PayPal payment link for an offer by gathering three product-dependent inputs and
 * handing them to ServerSuppliedPayPalPayment: a store identifier from GetProductId, an optional
 * advanced subscription model from GetAdvancedSubscription, and a discount from
 * GetDiscountAmountForProduct. A fallback URI, either the built-in one or a non-blank link given
 * to the constructor, is wrapped in a DefaultUriProvider on each call and passed along with the
 * culture, environment, analytics and HTTP client supplied at construction. The discount follows
 * the same MegaPackEverywhereSplitTest check as PackOffersFactory.GetPackThroughExitOffer. An
 * unmapped product makes GetProductId throw, so no link is produced for it.
 */
using System;
using Analytics;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using SplitTesting;
using SplitTesting.Tests;
using System.Net.Http;

namespace Monetization.Payments
{
    public class PayPalLinkGenerator : ILinkGenerator
    {
        #region Attributes

        private readonly IEnvironmentProvider _environmentProvider;
        private readonly IAnalytics _analytics;
        private readonly HttpClient _httpClient;
        private readonly string _applicationCulture;
        /// <summary>
        /// Optional; only GetSixMonthsSubscriptionForRegularPack reads it, so a generator built
        /// without it still serves every product that doesn't take the six-month model.
        /// </summary>
        private readonly Monetization.Payments.PriceProvidersInterfaces.ISubscriptionPricesProvider _pricesProvider;


        /// <summary>
        /// Built-in fallback URI; the constructor replaces it only when a non-blank link is given,
        /// and GenerateLinkFor parses it with new Uri on every call, so a malformed replacement
        /// throws UriFormatException there rather than at construction.
        /// </summary>
        private readonly string _paypalDefaultUriString =
            "https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&business=paypal%40vendor.example&item_name=Dravoto+Video+Converter+Mega+Pack+Unlimited&amount=99&lc=US&no_shipping=1&currency_code=USD";

        #endregion


        #region Constructors

        public PayPalLinkGenerator(IEnvironmentProvider environmentProvider, IAnalytics analytics, HttpClient httpClient, string applicationCulture, Monetization.Payments.PriceProvidersInterfaces.ISubscriptionPricesProvider pricesProvider = null, string defaultPaypalLink = null)
        {
            // IsNullOrWhiteSpace means null, empty or whitespace-only links keep the built-in
            // default.
            if (!string.IsNullOrWhiteSpace(defaultPaypalLink))
            {
                _paypalDefaultUriString = defaultPaypalLink;
            }

            // Stored as given with no null checks; these four are used only when passed on to
            // ServerSuppliedPayPalPayment in GenerateLinkFor.
            _environmentProvider = environmentProvider;
            _analytics = analytics;
            _httpClient = httpClient;
            _applicationCulture = applicationCulture;
            _pricesProvider = pricesProvider;
        }

        #endregion


        #region Implementation of ILinkGenerator

        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            var defaultUriProvider = new DefaultUriProvider(new Uri(_paypalDefaultUriString));

            // Example: for VideoGold1Week this call chain yields the identifier
            // dravoto-gold-pack-1-week-sub-promotion, the one-week model (0.95 for one W period,
            // then 4.95) and a discount of 0; for DravotoGoldPackExitOffer it yields
            // dravoto-gold-pack-exit-offer, no model and a discount of 10.
            var subscription = GetAdvancedSubscription(paymentInfo);

            // GetProductId is the first argument and C# evaluates arguments left to right, so an
            // unmapped product throws before the payment object exists; the culture is the one
            // fixed at construction, not taken from the offer.
            var payment = new ServerSuppliedPayPalPayment(
                GetProductId(paymentInfo.Offer.Product),
                paymentInfo.Offer.Price,
                _applicationCulture,
                null,
                _environmentProvider,
                _analytics,
                _httpClient,
                paymentInfo.Offer.Currency.ToCurrencyCode(),
                defaultUriProvider,
                subscription,
                GetDiscountAmountForProduct(paymentInfo.Offer.Product));

            // The session Guid is set after construction and before GenerateLink, the same order
            // every link generator here follows.
            payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return payment.GenerateLink();
        }

        #endregion


        #region Subscription dependence

        /// <summary>
        /// Fixed one-week model: the figures are constants and don't come from the prices provider
        /// or the offer, so changing a pack's short-period price elsewhere leaves these values
        /// unchanged.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetOneWeekSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = 0.95,
                FirstPeriodLength = 1,
                FirstPeriodTimeUnit = "W",
                AfterPaymentPrice = 4.95
            };
        }

        /// <summary>
        /// Fixed one-month model used for the month and second-position products, again independent
        /// of any prices provider: 1.95 for the first period, then 9.95.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetOneMonthSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = 1.95,
                FirstPeriodLength = 1,
                FirstPeriodTimeUnit = "M",
                AfterPaymentPrice = 9.95
            };
        }

        /// <summary>
        /// The only model built from _pricesProvider: the first payment is the initial long-period
        /// price, the period length and unit come from the provider, and later payments use the
        /// long-period price. A null provider makes this throw NullReferenceException.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetSixMonthsSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = _pricesProvider.GetInitialLongPeriodPrice(),
                FirstPeriodLength = _pricesProvider.GetLongPeriodLength(),
                FirstPeriodTimeUnit = _pricesProvider.GetLongPeriodUnit(),
                AfterPaymentPrice = _pricesProvider.GetLongPeriodPrice()
            };
        }

        /// <summary>
        /// Picks a model by product: one-week products get the fixed one-week model, one-month and
        /// second-position products the fixed one-month model, six-month products the
        /// provider-based model, and everything else, including lifetime, exit, sale and -sb
        /// subscription products, gets null. Every product listed here maps in GetProductId to a
        /// -sub-promotion identifier, so adding one here without a mapping there makes link
        /// generation throw.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetAdvancedSubscription(IPaymentInfo paymentInfo)
        {
            switch (paymentInfo.Offer.Product)
            {
                case Products.VideoRemoveBranding1Week:
                case Products.VideoSubtitle1Week:
                case Products.VideoWeb1Week:
                case Products.SuperSpeed1Week:
                case Products.ConversionToMp31Week:
                case Products.VideoGold1Week:
                case Products.VideoSuper1Week:
                    return GetOneWeekSubscriptionForRegularPack();
                case Products.VideoRemoveBranding1Month:
                case Products.VideoRemoveFreeSecondPosition:
                case Products.VideoSubtitle1Month:
                case Products.VideoSubtitlesFreeSecondPosition:
                case Products.VideoWeb1Month:
                case Products.VideoWebFreeSecondPosition:
                case Products.SuperSpeed1Month:
                case Products.SuperSpeedFreeSecondPosition:
                case Products.ConversionToMp31Month:
                case Products.VideoToMp3FreeSecondPosition:
                case Products.VideoGold1Month:
                case Products.VideoGoldFreeSecondPosition:
                // VideoSuperFreeSecondPosition is the only mega product on the one-month list;
                // VideoSuper1Month and VideoSuper6Months fall to the default.
                case Products.VideoSuperFreeSecondPosition:
                    return GetOneMonthSubscriptionForRegularPack();
                case Products.VideoRemoveBranding6Months:
                case Products.VideoSubtitle6Months:
                case Products.VideoWeb6Months:
                case Products.SuperSpeed6Months:
                case Products.ConversionToMp36Months:
                case Products.VideoGold6Months:
                    return GetSixMonthsSubscriptionForRegularPack();
                // Unlisted products return null rather than throwing, so they still get a link,
                // just without a subscription model.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns 10 for an exit offer and 0 otherwise. With MegaPackEverywhereSplitTest added and
        /// Enabled, both exit products qualify; otherwise only DravotoGoldPackExitOffer does,
        /// which matches PackOffersFactory.GetPackThroughExitOffer.
        /// </summary>
        private static double GetDiscountAmountForProduct(Products product)
        {
            // Example: with the test added and Enabled, DravotoMegaPackLifetimeExitOffer gets 10;
            // with the test not added, the same product gets 0 while DravotoGoldPackExitOffer
            // still gets 10.
            if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>() &&
                SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>() ==
                MegaPackEverywhereSplitTest.Groups.Enabled)
            {
                return IsExitOffer(product) ? 10d : 0d;
            }

            return product == Products.DravotoGoldPackExitOffer ? 10d : 0d;
        }

        /// <summary>
        /// The two exit products are the ones GetPackThroughExitOffer can return; this check is
        /// consulted only in the split-test branch.
        /// </summary>
        private static bool IsExitOffer(Products product)
        {
            return product == Products.DravotoGoldPackExitOffer || product == Products.DravotoMegaPackLifetimeExitOffer;
        }

        #endregion


        #region Mapping

        /// <summary>
        /// Maps each supported product to its store identifier; several products share one
        /// identifier, Unknown throws InvalidOperationException, and any other unlisted product
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static string GetProductId(Products product)
        {

            switch (product)
            {
                #region FastSpring products

                // These two match FacFastSpringLinkGenerator's identifiers for the same products.
                case Products.DravotoAudioConverterUnlimitedLifetime:
                    return "dravotoaudioconverterinfinitepackunlimited";
                case Products.DravotoAudioConverterUnlimited1Year:
                    return "dravotoaudioconverterinfinitepack1year";
                case Products.DravotoVideoConverterMegaPackLifetime: //Used for PayPal
                    return "dravotovideoconvertermegapackunlimited";
                case Products.DravotoVideoConverterMegaPackLifetime1YearLicense: //Used for PayPal
                    return "dravotovideoconvertermegapack1year";
                case Products.DravotoVideoConverterWebPack1Year:
                    return "dravotovideoconverterwebpack1year";
                case Products.DravotoVideoConverterWebPackLifetime:
                    return "dravotovideoconverterwebpackunlimited";
                case Products.DravotoVideoConverterWebPackSaleLifeTime:
                    return "webpacksale";
                case Products.DravotoVideoConverterGoldPackLifetime:
                    return "dravotovideoconvertergoldpackunlimited";
                case Products.DravotoVideoConverterGoldPack1YearLicense:
                    return "dravotovideoconvertergoldpack1year";
                case Products.DravotoVideoConverterGoldPackSale:
                    return "goldpacksale85";
                case Products.DravotoVideoConverterKingLevelPrice:
                    return "kinglevel";
                // Both removal-branding lifetime products share one identifier, so the identifier
                // alone doesn't distinguish them.
                case Products.DravotoVideoConverterRemovalBrandingPackLifetime:
                case Products.FvdPackRemoveBrandingLifetime:
                    return "dravotogoldpackunlimiteda";
                case Products.DravotoVideoConverterRemovalBrandingPack1Year:
                    return "dravotogoldpack1yeara";
                case Products.DravotoVideoConverterRemovalBrandingPackSale:
                    return "removebrandingsale85";
                case Products.DravotoVideoConverterSubtitlePackLifetime:
                    return "dravotovideoconvertersubtitlepackunlimited";
                case Products.DravotoVideoConverterSubtitlePack1Year:
                    return "dravotovideoconvertersubtitle1year";
                case Products.DravotoVideoConverterSubtitlePackSale:
                    return "subtitlespacksale85";
                case Products.ConversionHighDefinitionVideoForever:
                    return "superspeedpackunlimited";
                case Products.ConversionHighDefinitionVideo1Year:
                    return "superspeedpack1year";
                case Products.ConversionHighDefinitionVideoSale:
                    return "superspeedpacksale45";
                case Products.VideoToMp3DravotoForever:
                    return "videotomp3forever";
                case Products.VideoToMp3Dravoto1Year:
                    return "videotomp31year";
                case Products.VideoToMp3DravotoSale:
                    return "conversiontomp3sale85";

                #endregion


                #region Old exit offer

                // The gold exit product, which GetDiscountAmountForProduct always discounts by 10,
                // maps here; it gets no advanced subscription model.
                case Products.DravotoGoldPackExitOffer:
                    return "dravoto-gold-pack-exit-offer";

                #endregion


                #region Subscription pricing

                #region Gold Pack

                // In each -sb group below, the monthly product and its second-position variant
                // share the 1-month identifier, and the 6-month identifier also takes one or more
                // FvdPack products; none of these products gets an advanced subscription model.
                case Products.VideoGold1MonthSubscription:
                case Products.VideoGoldSubscriptionSecondPosition:
                    return "dravoto-gold-pack-1-month-sb";
                case Products.VideoGold6MonthsSubscription:
                case Products.FvdPackPaid:
                    return "dravoto-gold-pack-6-month-sb";

                #endregion

                #region Super Speed Pack

                case Products.SuperSpeed1MonthSubscription:
                case Products.SuperSpeedSubscriptionSecondPosition:
                    return "dravoto-super-speed-pack-1-month-sb";
                case Products.SuperSpeed6MonthsSubscription:
                case Products.FvdPackSuperSpeed:
                    return "dravoto-super-speed-pack-6-month-sb";

                #endregion

                #region Web Pack

                case Products.VideoWeb1MonthSubscription:
                case Products.VideoWebSubscriptionSecondPosition:
                    return "dravoto-web-pack-1-month-sb";
                case Products.VideoWeb6MonthsSubscription:
                case Products.FvdPackAllPacks:
                    return "dravoto-web-pack-6-month-sb";

                #endregion

                #region Mega Pack

                case Products.VideoSuper1Month:
                case Products.VideoSuperSubscriptionSecondPosition:
                    return "dravoto-mega-pack-1-month-sb";
                case Products.VideoSuper6Months:
                case Products.FvdPackMegaPack:
                    return "dravoto-mega-pack-6-months-sb";

                #endregion

                #region MP3 pack

                case Products.ConversionToMp31MonthSubscription:
                case Products.ConversionToMp3SubscriptionSecondPosition:
                    return "dravoto-mp3-1-month-sb";
                case Products.ConversionToMp36MonthsSubscription:
                case Products.FvdPackMp3ConversionPack:
                    return "dravoto-mp3-6-month-sb";

                #endregion

                #region Remove Branding

                // Remove branding is the group where an FvdPack product also shares the 1-month
                // identifier, and two FvdPack products share the 6-month one.
                case Products.VideoRemoveBranding1MonthSubscription:
                case Products.VideoRemoveBrandingSubscriptionSecondPosition:
                case Products.FvdPackRemoveWatermark:
                    return "dravoto-remove-branding-1-month-sb";
                case Products.VideoRemoveBranding6MonthsSubscription:
                case Products.FvdPackRemoveBranding:
                case Products.FvdPackRemoveBranding1Year:
                    return "dravoto-remove-branding-6-month-sb";
                // These four remove-branding -sub-promotion products are the remove-branding
                // products GetAdvancedSubscription gives a model.
                case Products.VideoRemoveBranding1Week:
                    return "dravoto-remove-branding-1-week-sub-promotion";
                case Products.VideoRemoveBranding1Month:
                    return "dravoto-remove-branding-1-month-sub-promotion";
                case Products.VideoRemoveFreeSecondPosition:
                    return "dravoto-remove-branding-1-month-secondposition-sub-promotion";
                case Products.VideoRemoveBranding6Months:
                    return "dravoto-remove-branding-6-month-sub-promotion";

                #endregion

                #region Subtitles

                case Products.VideoSubtitle1MonthSubscription:
                case Products.VideoSubtitleSubscriptionSecondPosition:
                    return "dravoto-subtitles-pack-1-month-sb";
                case Products.VideoSubtitle6MonthsSubscription:
                case Products.FvdPackSubtitles:
                    return "dravoto-subtitles-pack-6-month-sb";

                #endregion

                #region New exit and sale offer

                // DravotoGoldPackUnlimitedSale is the product
                // PackOffersFactory.GetSuperSalePackOffer always returns; it gets no model and no
                // discount.
                case Products.DravotoGoldPackUnlimitedSale:
                    return "dravotosupersale";

                #endregion

                #region Default pricing

                #region Subtitles Sub Promotion

                // The subtitles, web, MP3, super-speed and gold groups below each cover 1 week, 1
                // month, second position and 6 months, the same four products
                // GetAdvancedSubscription assigns a model for each of those packs.
                case Products.VideoSubtitle1Week:
                    return "dravoto-subtitles-pack-1-week-sub-promotion";
                case Products.VideoSubtitle1Month:
                    return "dravoto-subtitles-pack-1-month-sub-promotion";
                case Products.VideoSubtitlesFreeSecondPosition:
                    return "dravoto-subtitles-pack-1-month-secondposition-sub-promotion";
                case Products.VideoSubtitle6Months:
                    return "dravoto-subtitles-pack-6-months-sub-promotion";

                #endregion

                #region Web Sub Promotion

                case Products.VideoWeb1Week:
                    return "dravoto-web-pack-1-week-sub-promotion";
                case Products.VideoWeb1Month:
                    return "dravoto-web-pack-1-month-sub-promotion";
                case Products.VideoWebFreeSecondPosition:
                    return "dravoto-web-pack-1-month-secondposition-sub-promotion";
                case Products.VideoWeb6Months:
                    return "dravoto-web-pack-6-months-sub-promotion";

                #endregion

                #region MP3 Sub Promotion

                case Products.ConversionToMp31Week:
                    return "dravoto-mp3-1-week-sub-promotion";
                case Products.ConversionToMp31Month:
                    return "dravoto-mp3-1-month-sub-promotion";
                case Products.VideoToMp3FreeSecondPosition:
                    return "dravoto-mp3-1-month-secondposition-sub-promotion";
                case Products.ConversionToMp36Months:
                    return "dravoto-mp3-6-months-sub-promotion";

                #endregion

                #region Super Speed Sub Promotion

                case Products.SuperSpeed1Week:
                    return "dravoto-super-speed-pack-1-week-sub-promotion";
                case Products.SuperSpeed1Month:
                    return "dravoto-super-speed-pack-1-month-sub-promotion";
                case Products.SuperSpeedFreeSecondPosition:
                    return "dravoto-super-speed-pack-1-month-secondposition-sub-promotion";
                case Products.SuperSpeed6Months:
                    return "dravoto-super-speed-pack-6-months-sub-promotion";

                #endregion

                #region Gold Sub Promotion

                case Products.VideoGold1Week:
                    return "dravoto-gold-pack-1-week-sub-promotion";
                case Products.VideoGold1Month:
                    return "dravoto-gold-pack-1-month-sub-promotion";
                case Products.VideoGoldFreeSecondPosition:
                    return "dravoto-gold-pack-1-month-secondposition-sub-promotion";
                case Products.VideoGold6Months:
                    return "dravoto-gold-pack-6-months-sub-promotion";

                #endregion

                #region Super Sub Promotion

                // Mega has only these two -sub-promotion products, matching the two mega products
                // GetAdvancedSubscription lists.
                case Products.VideoSuper1Week:
                    return "dravoto-mega-pack-1-week-sub-promotion";
                case Products.VideoSuperFreeSecondPosition:
                    return "dravoto-mega-pack-1-month-secondposition-sub-promotion";

                #endregion

                #region Mega Pack Lifetime

                case Products.DravotoMegaPackLifetime:
                    return "dravoto-mega-pack-lifetime";
                case Products.DravotoVideoConverterMegaPackSaleLifeTime:
                    return "dravoto-mega-pack-lifetime-sale";
                case Products.DravotoMegaPackLifetimeExitOffer:
                    return "dravoto-mega-pack-lifetime-exit-offer";

                #endregion

                #region Mega Pack EV

                // These two mega products get no advanced subscription model in
                // GetAdvancedSubscription.
                case Products.Trial1WeekMegaPackEv:
                    return "dravoto-mega-pack-1-week-trial";
                case Products.Unlimited1YearMegaPackEv:
                    return "dravoto-mega-pack-1-week-sub-promotion-10";

                #endregion

                #endregion

                #endregion


                #region FVD Payments

                // From here through DravotoPremiumPackVideoDownloader, the identifiers match
                // FvdFastSpringContextualCommerceLinkGenerator and must be changed together.
                case Products.DravotoVideoDownloaderUnlimitedLifetime:
                    return "dravotovideodownloaderpremiumpackunlimited";
                case Products.DravotoVideoDownloaderUnlimited1Year:
                    return "dravotovideodownloaderpremiumpack1year";
                case Products.VideoWeb:
                case Products.VideoWeb1Year:
                case Products.VideoWebUnlimitedLifetime:
                    return "premiumpacksale";
                case Products.DravotoPremiumConversionPackUnlimited:
                    return "premiumconversionunlimited";
                case Products.DravotoPremiumConversionPack1Year:
                    return "premiumconversion1year";
                case Products.DravotoVideoDownloaderUnlimitedLifetime1StepCheckout:
                    return "fvdpremiumpackunlimited";
                case Products.DravotoVideoDownloader1YearLicense1StepCheckout:
                    return "fvdpremiumpack1year";
                case Products.DravotoPremiumPackVideoDownloader:
                    return "fvdpremiumpack";
                // From here on the identifiers differ from
                // FvdFastSpringContextualCommerceLinkGenerator: the two one-month products map to
                // other strings, and the two subscription products always get the plain identifier
                // because no AdvancedCrossSaleSplitTest check is made here.
                case Products.DravotoVideoDownloaderForThirtyDays:
                    return "dravotoremovebrandingsubscriptionfor1month";
                case Products.DravotoVideoDownloaderPremiumPackForOneMonth:
                    return "dravotopremiumpacksubscriptionfor1month";
                case Products.DravotoVideoDownloaderPremiumPackForOneMonthSubscription:
                    return "fvd-premium-pack-subscription-1-month";
                case Products.DravotoVideoDownloaderPremiumPackForSixMonthsSubscription:
                    return "fvd-premium-pack-subscription-6-months";
                
                #endregion

                case Products.Unknown:
                    throw new InvalidOperationException("Unknown product");

                // Any value with no case above ends up here and throws, so no payment is built for
                // it.
                default:
                    throw new ArgumentOutOfRangeException("Product not found");
            }
        }

        #endregion
    }
}
