/*
 * Tests the payment link builders and the payment systems for PayPal, FastSpring, Stripe and a
 * remote experiment backend, and also the price providers and offer checks. Links are built by the
 * payment classes and opened by the payment systems through console openers that keep the last
 * URL. Each link is then checked parameter by parameter, and its base64 parameters are decoded
 * back to JSON. HTTP traffic goes to in-process handlers, including one that fails every request,
 * so each fallback path can be reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Analytics;
using Analytics.Events.FVC;
using Common.Experiments.Tools;
using Common.Tools;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.Stripe;
using Stubs;
using Xunit;

namespace Tests
{
    public class PaymentsTests
    {
        /// <summary>
        /// This is the fallback link handed to DefaultUriProvider. The fallback test expects
        /// exactly this string back, and a server-built link keeps its prefix through the business
        /// parameter and ends with an amount parameter.
        /// </summary>
        private const string DefaultPayPalLink = "https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&business=paypal%40vendor.example&amount=99";

        /// <summary>
        /// Fails every request with HttpRequestException, so a payment built on it takes its
        /// unreachable-server path.
        /// </summary>
        private class UnreachableNetwork : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The exception goes into the returned task instead of being thrown by SendAsync,
                // so the failure appears where the caller awaits the send.
                var failed = new TaskCompletionSource<HttpResponseMessage>();
                failed.SetException(new HttpRequestException("Name or service not known"));
                return failed.Task;
            }
        }

        /// <summary>
        /// Joins an offer to a web payment the way the link generators of the library do.
        /// </summary>
        private class LinkGenerator : ILinkGenerator
        {
            private readonly Func<IOffer, WebPayment> _createPayment;
            public LinkGenerator(Func<IOffer, WebPayment> createPayment) { _createPayment = createPayment; }

            /// <summary>
            /// The session guid is set before GenerateLink because the links carry it in their
            /// custom or referrer parameter. A new payment is created on every call, so a session
            /// never carries over to the next payment.
            /// </summary>
            public string GenerateLinkFor(IPaymentInfo paymentInfo)
            {
                var payment = _createPayment(paymentInfo.Offer);
                payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);
                return payment.GenerateLink();
            }
        }

        /// <summary>
        /// Builds the PayPal payment in the Production environment from the offer's canonical
        /// product id, price and currency code. The handler behind network answers the link
        /// request, and DefaultPayPalLink is the link used when that fails. The defaults for
        /// culture, subscription and discount describe a plain en-US one-off payment.
        /// </summary>
        private static ServerSuppliedPayPalPayment PayPalPayment(IOffer offer, HttpMessageHandler network, IAnalytics analytics,
            string culture = "en-US", PayPalAdvancedSubscriptionModel subscription = null, double discount = 0)
        {
            return new ServerSuppliedPayPalPayment(OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(offer.Product), offer.Price, culture,
                null, new FixedEnvironmentProvider(ApplicationEnvironment.Production), analytics, new HttpClient(network),
                offer.Currency.ToCurrencyCode(), new DefaultUriProvider(new Uri(DefaultPayPalLink)), subscription, discount);
        }

        /// <summary>
        /// Reverses the encoding of the custom and referrer parameters: URL-unescape first, then
        /// base64, then UTF-8.
        /// </summary>
        private static string Decode(string escapedBase64) => Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(escapedBase64)));

        [Fact]
        public void PayPalPaymentOpensTheLinkBuiltByThePaymentLinkServer()
        {
            var browser = new UrlOpenerConsole();
            var paymentAnalytics = new PaymentAnalyticsRecorder();
            var analytics = new RecordingAnalytics();
            var paypal = new PayPalSystem(new SyncExecutor(), browser,
                new LinkGenerator(offer => PayPalPayment(offer, new PaymentLinkServer(), analytics)), paymentAnalytics);
            var session = Guid.NewGuid();

            paypal.Pay(new PaymentInfo(session, new Offer(29.95, Products.GoldPackUnlimited, PackType.Gold, OfferType.Unlimited)));

            var link = browser.LastUrl.AbsoluteUri;
            // The server-built link inserts the canonical product id, USD and the country US, and
            // it replaces the fallback amount of 99 with the offer's 29.95.
            Assert.StartsWith("https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&business=paypal%40vendor.example&item_name=dravotovideoconvertergoldpackunlimited&currency_code=USD&lc=US&custom=", link);
            Assert.EndsWith("&amount=29.95", link);
            // "custom=" is 7 characters long, so Substring(7) leaves the encoded value. That value
            // must decode to JSON that names the payment session.
            var custom = link.Split('&').Single(p => p.StartsWith("custom=")).Substring(7);
            Assert.Equal("{\"AnalyticsGuid\":\"" + session + "\"}", Decode(custom));
            // Pay records the session once in the payment analytics. The general analytics stays
            // empty because the link server answered.
            Assert.Equal(new[] { session }, paymentAnalytics.SessionIds);
            Assert.Empty(analytics.Events);
        }

        [Fact]
        public void PayPalSubscriptionAsksForTheRenewalPriceFirstPeriodAndDiscountInThePayPalCountry()
        {
            var offer = new SubscriptionOffer(1.95, Products.GoldPackOneMonthSubscription, PackType.Gold, OfferType.SubscriptionMonth, subscriptionPrice: 9.95);
            var subscription = new PayPalAdvancedSubscriptionModel { FirstPaymentPrice = 1.95, FirstPeriodLength = 1, FirstPeriodTimeUnit = "M", AfterPaymentPrice = 9.95 };

            // The culture da must become the country DK in lc. At the end, a1, p1 and t1 carry the
            // model's first price, period length and unit, a3 carries the 9.95 renewal price for
            // one month, and discount_amount carries the 10 passed in.
            var link = PayPalPayment(offer, new PaymentLinkServer(), null, "da", subscription, 10).GenerateLink();

            Assert.StartsWith("https://www.paypal.com/cgi-bin/webscr?cmd=_xclick-subscriptions&", link);
            Assert.Contains("&lc=DK&", link);
            Assert.EndsWith("&a1=1.95&p1=1&t1=M&a3=9.95&p3=1&t3=M&src=1&discount_amount=10", link);
        }

        [Fact]
        public void PayPalFallsBackToTheDefaultLinkAndReportsItWhenTheServerCannotBeReached()
        {
            var browser = new UrlOpenerConsole();
            var analytics = new RecordingAnalytics();
            var paypal = new PayPalSystem(new SyncExecutor(), browser,
                new LinkGenerator(offer => PayPalPayment(offer, new UnreachableNetwork(), analytics)), null);

            paypal.Pay(new PaymentInfo(Guid.NewGuid(), new Offer(99, Products.MegaPackUnlimited, PackType.Mega, OfferType.Unlimited)));

            // With the server unreachable, the browser gets DefaultPayPalLink unchanged, and
            // exactly one event reports that the default link was used.
            Assert.Equal(DefaultPayPalLink, browser.LastUrl.AbsoluteUri);
            Assert.IsType<DefaultPaypalPaymentLinkGeneratedEvent>(Assert.Single(analytics.Events));
        }

        [Fact]
        public void FastSpringPaymentOpensTheStoreLinkInTheBrowserAndInApp()
        {
            var browser = new UrlOpenerConsole();
            var inApp = new InAppOpenerConsole();
            var paymentAnalytics = new PaymentAnalyticsRecorder();
            // One generator serves both systems, so the browser and the in-app window must receive
            // the same link.
            var generator = new LinkGenerator(offer => FastSpringPayment.CreateOneStepPayment(
                OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(offer.Product), paymentAnalytics, offer.Price, "user-1"));
            var session = Guid.NewGuid();
            var paymentInfo = new PaymentInfo(session, new Offer(29.95, Products.GoldPackUnlimited, PackType.Gold, OfferType.Unlimited));

            new FastSpringSystem(new SyncExecutor(), browser, generator, paymentAnalytics).Pay(paymentInfo);
            new InAppFastspringPaymentSystem(generator, paymentAnalytics, inApp).Pay(paymentInfo);

            var link = browser.LastUrl.AbsoluteUri;
            // The price travels in cents, so 29.95 becomes total=2995.
            Assert.StartsWith("https://sites.fastspring.com/obsania/checkout/dravotovideoconvertergoldpackunlimited?tags=total=2995&referrer=", link);
            // "&referrer=" is 10 characters long, so what follows it is the encoded referrer, and
            // that must decode to JSON naming the session.
            Assert.Equal("{\"analyticSessionGuid\":\"" + session + "\"}", Decode(link.Substring(link.IndexOf("&referrer=") + 10)));
            Assert.Equal(link, inApp.LastLink);
            // Each system's Pay records the session, so the same id appears twice.
            Assert.Equal(new[] { session, session }, paymentAnalytics.SessionIds);
        }

        [Fact]
        public void FastSpringLinksAddEuroTotalsAndCouponAndContextualCommerceUsesTheStoreOfTheEnvironment()
        {
            // With EUR, the total is repeated as total_eur, both 1999 for 19.99, and then the
            // currency and coupon follow as their own parameters.
            Assert.Equal("https://sites.fastspring.com/obsania/product/goldpack?tags=total=1999,total_eur=1999&currency=EUR&coupon=SPRING",
                FastSpringPayment.CreatePayment("goldpack", null, 19.99, null, "EUR", "SPRING").GenerateLink());
            // The two-step test-store payment rounds 19.995 to 2000 cents, and with the empty last
            // argument the link ends after the total.
            Assert.Equal("https://sites.fastspring.com/obsaniatest/product/goldpack?tags=total=2000",
                FastSpringPayment.CreateTwoStepTestStorePayment("goldpack", null, 19.995, "").GenerateLink());

            var session = Guid.NewGuid();
            // The Staging environment makes the uri provider choose the test store host. Here the
            // price keeps its decimal form, 12.5, instead of the cents used by the FastSpring
            // store links.
            var contextual = new DirectContextualCommercePayment(null, 12.5,
                new DirectContextualCommerceUriProvider(new FixedEnvironmentProvider(ApplicationEnvironment.Staging)), "premiumconversionunlimited", "DE");
            contextual.SetPaymentSessionGuid(session);
            var link = contextual.GenerateLink();

            Assert.StartsWith("https://obsania.test.onfastspring.com/premiumconversionunlimited?price=12.5&referrer=", link);
            Assert.EndsWith("&country=DE", link);
            // The referrer is the second parameter, and "referrer=" is 9 characters long, so
            // Substring(9) leaves the encoded value that must contain the session.
            Assert.Contains(session.ToString(), Decode(link.Split('&')[1].Substring(9)));
        }

        [Fact]
        public async Task StripeCardPaymentIsDeclinedByTheUnpaidAccountAndSucceedsOnlyWhenPaid()
        {
            var stripe = new StripePayments(new StripeBillingServer());
            var lifetime = new Offer(29.95, Products.GoldPackUnlimited, PackType.Gold, OfferType.Unlimited);
            Customer Customer(string number = "4242 4242 4242 4242", string month = "12", string year = "2099", string cvc = "123") =>
                new Customer { Email = "user@example.com", Country = "US", Card = new CardInfo { Number = number, Month = month, Year = year, CVC = cvc } };

            // Against StripeBillingServer the well-formed card passes every field check and is
            // then declined, with the decline text as diagnostics.
            var declined = await stripe.Pay(lifetime, Customer());
            Assert.Equal(StripeOperationStatus.ReceiverMessage, declined.Status);
            Assert.Equal("Your card was declined.", declined.Diagnostics);

            // Ending in 1 breaks the Luhn checksum that the 4242 card passes.
            Assert.Equal(StripeOperationStatus.CardNumberError, (await stripe.Pay(lifetime, Customer(number: "4242 4242 4242 4241"))).Status);
            // Month 13 is outside 1 to 12, year 2001 is in the past, and a two-digit CVC is
            // rejected; each gives its own status.
            Assert.Equal(StripeOperationStatus.InvalidExpiryMonth, (await stripe.Pay(lifetime, Customer(month: "13"))).Status);
            Assert.Equal(StripeOperationStatus.InvalidExpiryYear, (await stripe.Pay(lifetime, Customer(year: "2001"))).Status);
            Assert.Equal(StripeOperationStatus.InvalidCVC, (await stripe.Pay(lifetime, Customer(cvc: "12"))).Status);
            // An offer priced 0.1 gives the general Fail status rather than a card-specific one.
            Assert.Equal(StripeOperationStatus.Fail, (await stripe.Pay(new Offer(0.1, Products.GoldPackUnlimited, PackType.Gold, OfferType.Unlimited), Customer())).Status);

            // PaidStripeAccount answers every charge and subscription request with OK, so both the
            // one-off offer and the subscription offer succeed.
            stripe = new StripePayments(new PaidStripeAccount());
            Assert.Equal(StripeOperationStatus.Success, (await stripe.Pay(lifetime, Customer())).Status);
            var monthly = new SubscriptionOffer(1.95, Products.GoldPackOneMonthSubscription, PackType.Gold, OfferType.SubscriptionMonth, subscriptionPrice: 9.95);
            Assert.Equal(StripeOperationStatus.Success, (await stripe.Pay(monthly, Customer())).Status);
        }

        [Fact]
        public void StripePaymentSystemReportsTheAttemptAndOpensTheCardWindow()
        {
            var window = new StripeInAppOpenerConsole();
            var paymentAnalytics = new PaymentAnalyticsRecorder();
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), new Offer(29.95, Products.GoldPackUnlimited, PackType.Gold, OfferType.Unlimited));

            // The Stripe system passes the same PaymentInfo instance to the card window and
            // records its session id.
            new StripePaymentSystem(window, paymentAnalytics).Pay(paymentInfo);

            Assert.Same(paymentInfo, window.LastPaymentInfo);
            Assert.Equal(new[] { paymentInfo.PaymentSessionId }, paymentAnalytics.SessionIds);
        }

        [Fact]
        public void RemoteWebPaymentTakesTheBackendVariantOrFallsBackToTheDefaultLink()
        {
            // The backend lists a variant only for premiumconversionunlimited, so the second
            // product must fall back to the default link.
            var backend = new PaymentExperimentBackend("[{\"ProductName\":\"premiumconversionunlimited\",\"Variant\":\"B\",\"Link\":\"https://pay.vendor.example/b\"}]");
            var uriProvider = new DirectContextualCommerceUriProvider(new FixedEnvironmentProvider(ApplicationEnvironment.Production));
            var parameters = new PaymentParametersBuilder();
            var analytics = new RecordingAnalytics();

            var experimentLink = new RemoteWebPayment("premiumconversionunlimited", 12.5, "user-1", "US", backend, null, uriProvider, parameters, analytics).GenerateLink();
            var defaultLink = new RemoteWebPayment("premiumconversion1year", 12.5, null, "US", backend, null, uriProvider, parameters, analytics).GenerateLink();

            // The experiment link keeps the price 12.5 and puts country before referrer. The
            // default link comes from the Production store host with the price in cents, 1250, an
            // empty referrer and country last.
            Assert.StartsWith("https://pay.vendor.example/b?price=12.5&country=US&referrer=", experimentLink);
            Assert.Equal("https://obsania.onfastspring.com/premiumconversion1year?price=1250&referrer=&country=US", defaultLink);
            // Each GenerateLink records one experiment info, in call order; the fallback is
            // recorded under the variant Default_link.
            Assert.Equal(new[] { "premiumconversionunlimited/B", "premiumconversion1year/Default_link" },
                parameters.ExperimentInfos.Select(i => i.ProductName + "/" + i.Variant));
            // Only the fallback sends an analytics event.
            Assert.IsType<DefaultCardPaymentLinkGeneratedEvent>(Assert.Single(analytics.Events));
        }

        [Fact]
        public void PricesComeFromTheCountryBlockOrAllOthersAndMissingKeysGiveTheDefault()
        {
            // A block key can list several countries separated by commas, and all_others covers
            // every country not listed.
            const string prices = "{\"US,CA\":{\"Gold\":{\"OneYear\":19.95,\"Discount\":15.9,\"InitialShortPeriodPrice\":0.95,\"ShortPeriodUnit\":\"W\"}}," +
                                  "\"all_others\":{\"Gold\":{\"OneYear\":24.95,\"Unlimited\":49.95}}}";

            // Canada, given as lower-case "ca", must still match the "US,CA" block. The trailing
            // numbers are defaults for keys a block lacks: the missing Unlimited price gives 2 for
            // Canada, and the missing Discount gives 4 for Germany.
            var canada = new PackTwoPricesProvider(new PriceExtractor(prices, "ca", "Gold"), 1, 2, 3, 4);
            var germany = new PackTwoPricesProvider(new LazyPriceExtractor(new RemoteSettingsFromJson(prices), "DE", "Gold"), 1, 2, 3, 4);
            // For subscriptions, the initial price 0.95 and the unit W come from the block. The
            // short period price 4.95, the long period length 6 and the crossed-out price 12 come
            // from the constructor defaults.
            var subscriptions = new SubscriptionPricesProvider(new PriceExtractor(prices, "US", "Gold"), 1, 4.95, 1, "M", 2, 9.95, 6, "M", 49.95, 6, 12, 99, 29.95, 30);

            // A discount of 15.9 is read as 15, here and for the subscriptions below.
            Assert.Equal(new[] { 19.95, 2, 15 }, new[] { canada.GetOneYearPrice(), canada.GetUnlimitedPrice(), canada.GetDiscount() });
            Assert.Equal(new[] { 24.95, 49.95, 4 }, new[] { germany.GetOneYearPrice(), germany.GetUnlimitedPrice(), germany.GetDiscount() });
            Assert.Equal(new object[] { 0.95, 4.95, "W", 6, 12.0, 15 }, new object[] { subscriptions.GetInitialShortPeriodPrice(), subscriptions.GetShortPeriodPrice(),
                subscriptions.GetShortPeriodUnit(), subscriptions.GetLongPeriodLength(), subscriptions.GetCrossedOutLongPeriodPrice(), subscriptions.GetDiscount() });
        }

        [Fact]
        public void SplitTestPricesAreTheGroupsVariantAndPacksWithoutVariantPricesThrow()
        {
            const string variants = "[{\"VariantName\":\"VariantA\",\"Gold\":{\"Unlimited\":39.95}},{\"VariantName\":\"VariantB\",\"Gold\":{\"Unlimited\":59.95,\"OneYear\":\"n/a\"}}]";

            // VariantB's Unlimited price of 59.95 replaces the 49.95 default. Its OneYear value
            // "n/a" is not a number, so the 19.95 default stays.
            var variantB = new PackTwoPricesProvider(new SplitTestPriceExtractor(variants, PackType.Gold, "VariantB"), 19.95, 49.95, 0, 0);

            Assert.Equal(59.95, variantB.GetUnlimitedPrice());
            Assert.Equal(19.95, variantB.GetOneYearPrice());
            // No variant lists prices for FvdRemoveBranding, so the extractor rejects it when it
            // is constructed.
            Assert.Throws<ArgumentOutOfRangeException>(() => new SplitTestPriceExtractor(variants, PackType.FvdRemoveBranding, "VariantA"));
        }

        [Fact]
        public void SubscriptionOfferOfANonSubscriptionTypeAndUnknownProductsThrow()
        {
            // A SubscriptionOffer needs a subscription offer type, so Unlimited is rejected.
            Assert.Throws<ArgumentException>(() => new SubscriptionOffer(29.95, Products.GoldPackUnlimited, PackType.Gold, OfferType.Unlimited));
            // Products.Unknown and a value outside the enum fail with different exception types.
            Assert.Throws<InvalidOperationException>(() => OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(Products.Unknown));
            Assert.Throws<ArgumentOutOfRangeException>(() => OfferNameToCanonicalProductIdMapping.GetCanonicalProductId((Products) int.MaxValue));
        }
    }
}
