/*
 * Builds a contextual-commerce checkout link. GenerateLinkFor creates a fresh
 * DirectContextualCommerceUriProvider from the stored environment provider, maps the product
 * through GetProductId, and passes both, with the price, country and analytics sender, to a
 * DirectContextualCommercePayment whose link it returns after tagging the session Guid. For the
 * two subscription products the identifier depends on the current AdvancedCrossSaleSplitTest
 * group, so the same offer can yield different links as that group changes.
 */
using System;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Payments
{
    public class FvdFastSpringContextualCommerceLinkGenerator : ILinkGenerator
    {
        private readonly string _country;
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        private readonly IEnvironmentProvider _environmentProvider;

        public FvdFastSpringContextualCommerceLinkGenerator(string country,
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IEnvironmentProvider environmentProvider)
        {
            _country = country;
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _environmentProvider = environmentProvider;
        }

        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            // A new URI provider is made on every call from the environment provider, rather than
            // injected as in FvcFastSpringLinkGenerator.
            IUriProvider uriProvider = new DirectContextualCommerceUriProvider(_environmentProvider);

            var payment = new DirectContextualCommercePayment(
                _webPaymentAnalyticsSender,
                paymentInfo.Offer.Price,
                uriProvider,
                GetProductId(paymentInfo.Offer.Product),
                _country);

            payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return payment.GenerateLink();
        }

        private static string GetProductId(Products product)
        {
            switch (product)
            {
                // These three products share one identifier, so the identifier alone doesn't tell
                // them apart; only the price passed alongside may differ.
                case Products.VideoWeb:
                case Products.VideoWeb1Year:
                case Products.VideoWebUnlimitedLifetime:
                    return "premiumpacksale";
                case Products.DravotoVideoDownloaderUnlimitedLifetime:
                    return "dravotovideodownloaderpremiumpackunlimited";
                case Products.DravotoVideoDownloaderUnlimited1Year:
                    return "dravotovideodownloaderpremiumpack1year";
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
                case Products.DravotoVideoDownloaderForThirtyDays:
                    return "dravotovideodownloaderremovebranding1month";
                case Products.DravotoVideoDownloaderPremiumPackForOneMonth:
                    return "dravotovideodownloaderpremiumpack1month";
                case Products.DravotoVideoDownloaderPremiumPackForOneMonthSubscription:
                    // The split-test group is read on each call; only Enabled selects the
                    // -with-promotion identifier, and every other group gets the plain one.
                    // Example: group Enabled gives
                    // fvd-premium-pack-subscription-1-month-with-promotion.
                    if (SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>() ==
                        AdvancedCrossSaleSplitTest.Groups.Enabled)
                    {
                        return "fvd-premium-pack-subscription-1-month-with-promotion";
                    }
                    return "fvd-premium-pack-subscription-1-month";
                case Products.DravotoVideoDownloaderPremiumPackForSixMonthsSubscription:
                    if (SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>() ==
                        AdvancedCrossSaleSplitTest.Groups.Enabled)
                    {
                        return "fvd-premium-pack-subscription-6-months-with-promotion";
                    }
                    return "fvd-premium-pack-subscription-6-months";
                // Unknown throws InvalidOperationException, and any product not listed throws
                // ArgumentOutOfRangeException, so no link is generated for it.
                case Products.Unknown:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
