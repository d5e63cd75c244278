/*
 * Checks that the pack offer factories turn a subscription price table into offers with the
 * expected products, types, prices and renewal prices. It also checks that each link generator
 * turns an offer plus a session into a PayPal or FastSpring checkout URL, or refuses it. The
 * helpers build fresh pieces for every call: Prices reads a fixed US/Gold table, Factory fixes the
 * offer currency, and Link wraps an offer with the fixed session. SplitTestsWith rebuilds the
 * static SplitTests. The constructor resets it to no forced variants, and tests that need a
 * variant call SplitTestsWith again partway through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using SplitTesting;
using SplitTesting.Tests;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The offers and link generators read SplitTests, which is static; tests that set it share this
    /// collection.
    /// </summary>
    [Collection("SplitTests")]
    public class CatalogueTests
    {
        /// <summary>
        /// Price table keyed by a comma-joined country list, then by pack name. The assertions
        /// expect these values (0.95, 1.95, 29.95, and crossed-out 9.9, 19.9, 59.9) rather than the
        /// numeric arguments passed in Prices, so each field is distinct and shows which one an
        /// offer read.
        /// </summary>
        private const string PricesJson = "{\"US,CA\":{\"Gold\":{\"InitialShortPeriodPrice\":0.95,\"ShortPeriodPrice\":4.95," +
            "\"InitialLongPeriodPrice\":1.95,\"LongPeriodPrice\":9.95,\"UnlimitedPeriodPrice\":29.95,\"CrossedOutShortPeriodPrice\":9.9," +
            "\"CrossedOutLongPeriodPrice\":19.9,\"CrossedOutUnlimitedPeriodPrice\":59.9}}}";

        /// <summary>
        /// Fixed session so the PayPal custom field and the FastSpring referrer can be decoded and
        /// compared with it.
        /// </summary>
        private static readonly Guid Session = new Guid("0b7c9f9e-6f1a-4c55-9a51-3d3c6a1f2e10");
        /// <summary>
        /// Staging environment: the FastSpring assertions expect test-store hosts for links made
        /// with it.
        /// </summary>
        private static readonly FixedEnvironmentProvider Staging = new FixedEnvironmentProvider(ApplicationEnvironment.Staging);

        /// <summary>
        /// Reads the US row of PricesJson for the given pack, Gold by default; a new provider is
        /// built for every call.
        /// </summary>
        private static SubscriptionPricesProvider Prices(string pack = "Gold")
        {
            return new SubscriptionPricesProvider(new PriceExtractor(PricesJson, "US", pack),
                1, 5, 1, "W", 2, 10, 6, "M", 30, 0, 0, 0, 15, 50);
        }

        /// <summary>
        /// Provider with no JSON table for the Exit pack, with price as its second argument; the
        /// exit offer test expects that price (19.95) back unchanged as the offer price.
        /// </summary>
        private static PackTwoPricesProvider UnlimitedPrice(double price)
        {
            return new PackTwoPricesProvider(new PriceExtractor(null, "US", "Exit"), 0, price, 0, 0);
        }

        /// <summary>
        /// The currency is fixed so the tests can check that it reaches every offer; it defaults to
        /// Usd.
        /// </summary>
        private static PackOffersFactory Factory(Currency currency = Currency.Usd)
        {
            return new PackOffersFactory(new FixedOfferCurrencyProvider(currency));
        }

        /// <summary>
        /// A new generator for each link, so no state carries over between links; its HTTP requests
        /// go to the PaymentLinkServer handler.
        /// </summary>
        private static PayPalLinkGenerator PayPal()
        {
            return new PayPalLinkGenerator(Staging, null, new HttpClient(new PaymentLinkServer()), "en-US", Prices());
        }

        /// <summary>
        /// FastSpring generator for country US; the country code is expected at the end of the
        /// link, as the DE test shows.
        /// </summary>
        private static FvcFastSpringLinkGenerator FastSpring()
        {
            return new FvcFastSpringLinkGenerator("US", new PaymentAnalyticsRecorder(), new DirectContextualCommerceUriProvider(Staging));
        }

        /// <summary>
        /// Every link in these tests carries the same Session, which the decoding assertions depend
        /// on.
        /// </summary>
        private static string Link(ILinkGenerator generator, IOffer offer)
        {
            return generator.GenerateLinkFor(new PaymentInfo(Session, offer));
        }

        /// <summary>
        /// The order matters: split tests are registered on the service before Initialize, and only
        /// then is the static SplitTests cleared and pointed at the new service. Because SplitTests
        /// is static, the Collection attribute keeps test classes that share it from running at the
        /// same time.
        /// </summary>
        private static void SplitTestsWith(string distributionsJson, params Action<SplitTestingService>[] addTests)
        {
            var service = new SplitTestingService(new SettingsVariantStorage(), new RemoteExperimentsServer(distributionsJson), new Common.Tools.Random());
            foreach (var addTest in addTests)
            {
                addTest(service);
            }

            service.Initialize();
            // Clearing first drops the service of the previous test or of the earlier call in the
            // same test.
            SplitTests.Clear();
            SplitTests.InitWith(service);
        }

        /// <summary>
        /// Builds a one-element distributions array. For example, Forced("AdvancedCrossSale",
        /// "Enabled") gives [{"Name":"AdvancedCrossSale","ForcedVariantName":"Enabled"}]. The
        /// values are concatenated without escaping, so they must not contain quotes.
        /// </summary>
        private static string Forced(string name, string variant)
        {
            return "[{\"Name\":\"" + name + "\",\"ForcedVariantName\":\"" + variant + "\"}]";
        }

        public CatalogueTests()
        {
            // xUnit creates a new instance for each test, so every test starts from an empty
            // distribution list.
            SplitTestsWith("[]");
        }

        [Fact]
        public void PackGetsShortAndLongSubscriptionAndLifetimeOffersFromItsPrices()
        {
            // Euro is used instead of the default so the currency assertion shows that the factory
            // argument flows into each offer.
            var offers = Factory(Currency.Euro).GetGoldPackOffers(Prices()).ToArray();

            Assert.Equal(new[] { Products.VideoGold1Week, Products.VideoGoldFreeSecondPosition, Products.DravotoVideoConverterGoldPackLifetime },
                offers.Select(o => o.Product).ToArray());
            Assert.Equal(new[] { OfferType.SubscriptionWeek, OfferType.SubscriptionMonth, OfferType.Unlimited }, offers.Select(o => o.Type).ToArray());
            // Prices come from the Initial* fields for the two subscriptions and from
            // UnlimitedPeriodPrice for the lifetime offer; PreviousPrice comes from the
            // CrossedOut* fields.
            Assert.Equal(new[] { 0.95, 1.95, 29.95 }, offers.Select(o => o.Price).ToArray());
            Assert.Equal(new[] { 9.9, 19.9, 59.9 }, offers.Select(o => o.PreviousPrice).ToArray());
            // Only the two subscription offers have a renewal price, taken from ShortPeriodPrice
            // (4.95) and LongPeriodPrice (9.95).
            Assert.Equal(new[] { 4.95, 9.95 }, offers.OfType<SubscriptionOffer>().Select(o => o.RenewalPrice));
            Assert.All(offers, o => Assert.Equal(PackType.Gold, o.Pack));
            Assert.All(offers, o => Assert.Equal(Currency.Euro, o.Currency));
            // The catalogue names are other names of the store's products.
            Assert.Equal(Products.GoldPackOneWeekSubscriptionPromotion, offers[0].Product);
            Assert.Equal(Products.GoldPackUnlimited, offers[2].Product);
        }

        [Fact]
        public void MegaAndPremiumPacksFillTheSlotsWithMonthAndSixMonthTerms()
        {
            var mega = Factory().GetMegaPackOffers(Prices()).ToArray();
            // Cast throws if either of the first two offers is not a SubscriptionOffer, so this
            // also checks their types.
            var everywhere = Factory().GetMegaPackEverywhereOffers(Prices()).Cast<SubscriptionOffer>().Take(2).ToArray();
            var premium = new FvdPackOffersFactory(new FixedOfferCurrencyProvider(Currency.Usd)).GetPremiumPackOffers(Prices()).ToArray();

            // The table is the same as for Gold, but the mega pack gives its two subscription
            // slots month and six-month terms.
            Assert.Equal(new[] { OfferType.SubscriptionMonth, OfferType.SubscriptionSixMonths, OfferType.Unlimited }, mega.Select(o => o.Type).ToArray());
            Assert.Equal(new[] { Products.VideoSuper1Month, Products.VideoSuper6Months }, mega.Take(2).Select(o => o.Product).ToArray());
            Assert.Equal(new[] { 4.95, 9.95 }, everywhere.Select(o => o.RenewalPrice).ToArray());
            Assert.Equal(new[] { OfferType.SubscriptionMonth, OfferType.SubscriptionSixMonths, OfferType.Unlimited }, premium.Select(o => o.Type).ToArray());
            // The premium factory uses the renewal-level prices (4.95, 9.95) and the unlimited
            // price, and sets no crossed-out price.
            Assert.Equal(new[] { 4.95, 9.95, 29.95 }, premium.Select(o => o.Price).ToArray());
            Assert.All(premium, o => Assert.Equal(0d, o.PreviousPrice));
            Assert.All(premium, o => Assert.Equal(PackType.Premium, o.Pack));
        }

        [Fact]
        public void EveryOfferOfEveryPackGetsAPayPalAndAFastSpringLink()
        {
            var factory = Factory();
            var prices = Prices();
            // Eight pack lists plus the two single offers together give 26 offers; adding or
            // removing an offer in any pack changes this count.
            var offers = new[]
            {
                factory.GetWebPackOffers(prices), factory.GetGoldPackOffers(prices), factory.GetMp3PackOffers(prices),
                factory.GetSubtitlesPackOffers(prices), factory.GetSuperSpeedPackOffers(prices), factory.GetRemoveBrandingPackOffers(prices),
                factory.GetMegaPackOffers(prices), factory.GetMegaPackEverywhereOffers(prices),
                new[] { factory.GetPackThroughExitOffer(UnlimitedPrice(19.95)), factory.GetSuperSalePackOffer(UnlimitedPrice(39.95)) }
            }.SelectMany(o => o).ToArray();

            Assert.Equal(26, offers.Length);
            foreach (var offer in offers)
            {
                // The _xclick prefix matches both one-time and _xclick-subscriptions links, so
                // both offer kinds pass.
                Assert.StartsWith("https://www.paypal.com/cgi-bin/webscr?cmd=_xclick", Link(PayPal(), offer));
                // The FastSpring path is the canonical id that
                // OfferNameToCanonicalProductIdMapping gives for the offer's product, followed by
                // the query string.
                Assert.StartsWith("https://obsania.test.onfastspring.com/" + OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(offer.Product) + "?",
                    Link(FastSpring(), offer));
            }
        }

        [Fact]
        public void ExitOfferIsTheMegaOfferOnlyInTheEnabledGroupOfMegaPackEverywhere()
        {
            var price = UnlimitedPrice(19.95);
            // Built under the constructor's empty distribution list, before any variant is forced.
            var goldExit = Factory().GetPackThroughExitOffer(price);

            SplitTestsWith(Forced("MegaPackEverywhere", "Disabled"), s => s.AddSplitTest<MegaPackEverywhereSplitTest>());
            var disabledExit = Factory().GetPackThroughExitOffer(price);
            // Built by hand under the Disabled variant; its link has no discount_amount. The two
            // factory exit offers below are linked under Enabled, and both carry
            // &discount_amount=10.
            var megaExitWithoutDiscount = Link(PayPal(), new Offer(19.95, Products.DravotoMegaPackLifetimeExitOffer, PackType.Mega, OfferType.FirstBox));

            SplitTestsWith(Forced("MegaPackEverywhere", "Enabled"), s => s.AddSplitTest<MegaPackEverywhereSplitTest>());
            var enabledExit = Factory().GetPackThroughExitOffer(price);

            Assert.Equal(Products.DravotoGoldPackExitOffer, goldExit.Product);
            Assert.Equal(PackType.Exit, goldExit.Pack);
            Assert.Equal(Products.DravotoGoldPackExitOffer, disabledExit.Product);
            Assert.Equal(Products.DravotoMegaPackLifetimeExitOffer, enabledExit.Product);
            Assert.Equal(PackType.Mega, enabledExit.Pack);
            Assert.Equal(19.95, enabledExit.Price);
            Assert.DoesNotContain("discount_amount", megaExitWithoutDiscount);
            Assert.Contains("&discount_amount=10", Link(PayPal(), enabledExit));
            Assert.Contains("&discount_amount=10", Link(PayPal(), goldExit));
        }

        [Fact]
        public void PayPalLinkOfASubscriptionOfferCarriesTheFirstPeriod()
        {
            // The first Gold offer is the week subscription: 0.95 for the first period, then 4.95.
            var weekOffer = Factory().GetGoldPackOffers(Prices()).First();

            var link = Link(PayPal(), weekOffer);

            Assert.StartsWith("https://www.paypal.com/cgi-bin/webscr?cmd=_xclick-subscriptions&business=paypal%40vendor.example" +
                "&item_name=dravoto-gold-pack-1-week-sub-promotion&currency_code=USD&lc=US&custom=", link);
            // a1/p1/t1 is the first period (0.95 for 1 week) and a3/p3/t3 is the renewal (4.95 per
            // week); src=1 makes the PayPal subscription recurring.
            Assert.EndsWith("&a1=0.95&p1=1&t1=W&a3=4.95&p3=1&t3=W&src=1", link);
            // The custom value is unescaped here and again below before base64 decoding, and the
            // decoded text must contain the session.
            var custom = Uri.UnescapeDataString(link.Split('&').Single(p => p.StartsWith("custom=")).Substring(7));
            Assert.Contains(Session.ToString(), Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(custom))));
            Assert.DoesNotContain("discount_amount", link);
        }

        [Fact]
        public void PayPalSubscriptionModelIsFixedForWeekAndMonthAndReadFromPricesForSixMonths()
        {
            // The second web pack offer is the month subscription, so both periods are 1 M with
            // prices 1.95 and 9.95.
            var monthLink = Link(PayPal(), Factory().GetWebPackOffers(Prices()).ElementAt(1));
            // A hand-built six-month offer: the link uses a 6 M period for both the first and the
            // renewal charge.
            var sixMonthsLink = Link(PayPal(), new SubscriptionOffer(1.95, Products.VideoGold6Months, PackType.Gold, OfferType.SubscriptionSixMonths));
            var megaMonthLink = Link(PayPal(), Factory().GetMegaPackOffers(Prices()).First());

            Assert.EndsWith("&a1=1.95&p1=1&t1=M&a3=9.95&p3=1&t3=M&src=1", monthLink);
            Assert.EndsWith("&a1=1.95&p1=6&t1=M&a3=9.95&p3=6&t3=M&src=1", sixMonthsLink);
            // The mega pack's subscriptions have no first period: PayPal charges the offer price.
            Assert.Contains("cmd=_xclick&", megaMonthLink);
            // The mega pack's first offer is priced 0.95, the initial short-period price, and is
            // sent as a plain amount.
            Assert.EndsWith("&amount=0.95", megaMonthLink);
        }

        [Fact]
        public void FastSpringLinkOfAFactoryOfferNamesTheStoreProductAndTheSession()
        {
            var offer = Factory().GetMegaPackEverywhereOffers(Prices()).First();

            // Country DE is given instead of US to show that the generator's country, not the
            // offer, fills the last parameter.
            var link = Link(new FvcFastSpringLinkGenerator("DE", new PaymentAnalyticsRecorder(), new DirectContextualCommerceUriProvider(Staging)), offer);

            Assert.StartsWith("https://obsania.test.onfastspring.com/dravoto-mega-pack-1-week-sub-promotion?price=0.95&referrer=", link);
            Assert.EndsWith("&country=DE", link);
            // Unlike the PayPal custom field, the referrer is unescaped once and decodes to a
            // small JSON object naming the session.
            var referrer = Uri.UnescapeDataString(link.Split('&').Single(p => p.StartsWith("referrer=")).Substring(9));
            Assert.Equal("{\"analyticSessionGuid\":\"" + Session + "\"}", Encoding.UTF8.GetString(Convert.FromBase64String(referrer)));
        }

        [Fact]
        public void AudioAndDownloaderGeneratorsUseTheirOwnStoreIds()
        {
            var lifetime = new Offer(29.95, Products.InfinitePackUnlimited, PackType.Infinite, OfferType.Unlimited, Currency.Euro);
            var premium = new FvdPackOffersFactory(new FixedOfferCurrencyProvider(Currency.Usd)).GetPremiumPackOffers(Prices()).ToArray();
            var downloader = new FvdFastSpringContextualCommerceLinkGenerator("US", new PaymentAnalyticsRecorder(), Staging);

            // 29.95 is written in cents as total=2995, and it is repeated in total_eur because the
            // offer is in Euro.
            Assert.StartsWith("https://sites.fastspring.com/obsania/checkout/dravotoaudioconverterinfinitepackunlimited?tags=total=2995,total_eur=2995&referrer=",
                Link(new FacFastSpringLinkGenerator(), lifetime));
            Assert.EndsWith("&currency=EUR", Link(new FacFastSpringLinkGenerator(), lifetime));
            Assert.StartsWith("https://sites.fastspring.com/obsaniatest/product/dravotoaudioconverterinfinitepackunlimitedppt?",
                Link(new FacFastspringWithPaypalLinkGenerator(), lifetime));
            // The premium offers were built before this call, and their links still follow the
            // forced variant, so the generator reads SplitTests when a link is made.
            SplitTestsWith(Forced("AdvancedCrossSale", "Disabled"), s => s.AddSplitTest<AdvancedCrossSaleSplitTest>());
            Assert.StartsWith("https://obsania.test.onfastspring.com/fvd-premium-pack-subscription-1-month?", Link(downloader, premium[0]));
            Assert.StartsWith("https://obsania.test.onfastspring.com/dravotovideodownloaderpremiumpackunlimited?", Link(downloader, premium[2]));

            SplitTestsWith(Forced("AdvancedCrossSale", "Enabled"), s => s.AddSplitTest<AdvancedCrossSaleSplitTest>());

            // With AdvancedCrossSale enabled, the six-month offer links to its promotion product
            // id.
            Assert.StartsWith("https://obsania.test.onfastspring.com/fvd-premium-pack-subscription-6-months-with-promotion?", Link(downloader, premium[1]));
        }

        [Fact]
        public void UnknownAndUnsoldProductsGetNoLink()
        {
            var generators = new ILinkGenerator[]
            {
                PayPal(), FastSpring(), new FacFastSpringLinkGenerator(), new FacFastspringWithPaypalLinkGenerator(),
                new FvdFastSpringContextualCommerceLinkGenerator("US", new PaymentAnalyticsRecorder(), Staging)
            };
            // A known product that these generators do not sell.
            var unsold = new Offer(9.95, Products.FvdRemoveBrandingPackSale, PackType.DravotoRemoveBrandingPack, OfferType.Discount);

            foreach (var generator in generators)
            {
                // Each generator rejects Products.Unknown with the message "Unknown product", and
                // rejects an unsold product with ArgumentOutOfRangeException.
                Assert.Equal("Unknown product",
                    Assert.Throws<InvalidOperationException>(() => Link(generator, new Offer(9.95, Products.Unknown, PackType.Gold, OfferType.Unlimited))).Message);
                Assert.Throws<ArgumentOutOfRangeException>(() => Link(generator, unsold));
            }
        }
    }
}
