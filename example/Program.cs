using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Analytics;
using Analytics.Google;
using Common.Tools;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using SplitTesting;
using SplitTesting.Tests;
using Stubs;

namespace Example
{
    /// <summary>
    /// Does the host application's part: creates the library's classes with the stand-ins and
    /// reports what they do.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var splitTesting = new SplitTestingService(
                new SettingsVariantStorage(Path.Combine(baseDirectory, "variants.json")),
                new RemoteExperimentsServer(File.ReadAllText(Path.Combine(baseDirectory, "experiments.json"))),
                new Common.Tools.Random(),
                new Common.Tools.Regedit(@"Software\Example"));
            splitTesting.SplitTestInitialized += test => Console.WriteLine($"split test {test.Identifier}: {test.CurrentGroup.GroupName}");
            splitTesting.AddSplitTest<AdvancedCrossSaleSplitTest>();
            splitTesting.AddSplitTest<AssociationPlayerSplitTest>();
            splitTesting.AddSplitTest<CloseRBOfferWithoutConversionTest>();
            splitTesting.AddSplitTest<DynamicPriceSplitTest>();
            splitTesting.AddSplitTest<MegaPackEverywhereSplitTest>();
            splitTesting.AddSplitTest<RBlimitedOfferSplitTest>();
            splitTesting.AddSplitTest<RemoveAssociationsSplitTest>();
            splitTesting.AddSplitTest<RemoveLogoAndSpeedUpSplitTest>();
            splitTesting.AddSplitTest<SlowDown60SplitTest>();
            splitTesting.AddSplitTest<SubscriptionWithoutPayPalSplitTest>();
            splitTesting.AddSplitTest<SurveyDuringConversionSplitTest>();
            splitTesting.AddSplitTest<TrialAfterExitOfferSplitTest>();
            splitTesting.AddSplitTest<YouTubeParsingLibraryUsageSplitTest>();
            splitTesting.Initialize();
            SplitTests.InitWith(splitTesting);

            var collect = new GoogleAnalyticsCollectHandler();
            var analytics = new AnalyticsDispatcher(new IAnalyticsSender[]
            {
                new GoogleAnalyticsSender(new HttpClient(collect), Guid.NewGuid().ToString(), Guid.NewGuid().ToString())
            });

            var environment = new FixedEnvironmentProvider(ApplicationEnvironment.Production);
            var paymentAnalytics = new PaymentAnalyticsRecorder();
            var browser = new UrlOpenerConsole();
            var remoteSettings = new RemoteSettingsFromJson(File.ReadAllText(Path.Combine(baseDirectory, "prices.json")));
            var goldPrices = new PackTwoPricesProvider(new LazyPriceExtractor(remoteSettings, "US", "Gold"), 19.95, 29.95, 14.95, 50);
            var goldOffer = new Offer(goldPrices.GetUnlimitedPrice(), Products.GoldPackUnlimited, PackType.Gold, OfferType.Unlimited);
            var productId = OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(goldOffer.Product);
            var payPalPayment = new ServerSuppliedPayPalPayment(productId, goldOffer.Price, "en-US", paymentAnalytics, environment, analytics,
                new HttpClient(new PaymentLinkServer()), goldOffer.Currency.ToCurrencyCode(),
                new DefaultUriProvider(new Uri("https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&business=paypal%40vendor.example")));
            payPalPayment.SetPaymentSessionGuid(Guid.NewGuid());
            new SyncExecutor().Execute(() => browser.OpenUrl(new Uri(payPalPayment.GenerateLink())));
            var fastSpringPayment = FastSpringPayment.CreatePayment(productId, paymentAnalytics, goldOffer.Price, "user", goldOffer.Currency.ToCurrencyCode());
            new SyncExecutor().Execute(() => browser.OpenUrl(new Uri(fastSpringPayment.GenerateLink())));

            Console.WriteLine("shutting down");
            analytics.HandleApplicationShutdown();
            foreach (var hit in collect.Hits)
            {
                Console.WriteLine($"GA hit: tid={hit["tid"]} ec={hit["ec"]} ea={hit["ea"]} el={(hit.TryGetValue("el", out var label) ? label : "")}");
            }
        }
    }
}
