/*
 * Builds the pack-selling wizard factories for the console host. One instance holds the services
 * every factory shares: the navigator, the browser openers, the analytics dispatcher, key
 * activation statistics, payment analytics, Stripe billing, the executor and a fixed USD currency.
 * Each factory method creates a new licence server and passes it both to that method's pack and to
 * the factory, then adds a price provider read from the constructor's JSON text under the pack's
 * name. Manager calls the factory methods in turn and hands their results to
 * SellingWizardsManager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Net.Http;
using Analytics;
using Analytics.Google;
using Common.App;
using Common.DravotoDialogs;
using Common.Experiments.Tools;
using Common.Features;
using Common.Services;
using Common.Tools;
using Common.Tools.HashCalculators;
using Monetization.Model.FVC;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Payments.Stripe;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.Giraffe;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackInstalled;
using Monetization.Services.TextProviders.Stripe;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.Downloader;
using Monetization.Wizards.ExitOffer;
using Monetization.Wizards.ExitOfferWithStripe;
using Monetization.Wizards.Gold;
using Monetization.Wizards.Mega;
using Monetization.Wizards.Mp3Pack;
using Monetization.Wizards.RemoveBranding;
using Monetization.Wizards.Subtitles;
using Monetization.Wizards.SuperSale;
using Monetization.Wizards.SuperSpeed;
using Monetization.Wizards.Web;
using Stubs;

namespace Example
{
    /// <summary>
    /// The host's part for the pack selling wizards: builds every wizard factory from the library's
    /// own prices, offers, link generators, payment systems, packs, UI services, reactivation,
    /// referral and analytics hub, over the stand-ins of stubs/. One instance is one run of the
    /// host; the stand-ins it holds tell what the wizards did. Each factory gets its own pack and
    /// its own licence server, so a key refused for one pack leaves the others' keys alone.
    /// </summary>
    public class Composition
    {
        /// <summary>
        /// Country goes to every PriceExtractor and to the FastSpring link generators; Culture goes
        /// to the PayPal link generator and to each CultureInfo built for the referral service and
        /// the super sale wizards.
        /// </summary>
        private const string Country = "US";
        private const string Culture = "en-US";

        /// <summary>
        /// Raw price text, "{}" by default; each Prices or UnlimitedPrices call wraps this same
        /// string in a new PriceExtractor together with the pack name.
        /// </summary>
        private readonly string _prices;

        /// <summary>
        /// The extra senders are concatenated after the Google Analytics sender, and the dispatcher
        /// copies them to an array in that order. Each event therefore reaches Google Analytics
        /// first and then every extra sender in the order given.
        /// </summary>
        public Composition(string prices = "{}", params IAnalyticsSender[] moreSenders)
        {
            _prices = prices;
            // Collect is an auto-property initializer, which runs before this body, so it is
            // already set when the HttpClient is built here. The Google Analytics requests go
            // through that handler, and Program prints its Hits at shutdown.
            Analytics = new AnalyticsDispatcher(new IAnalyticsSender[]
            {
                new GoogleAnalyticsSender(new HttpClient(Collect), "client-id", "seamless-id")
            }.Concat(moreSenders));
        }

        public ConsoleNavigator Navigator { get; } = new ConsoleNavigator();
        public UrlOpenerConsole Browser { get; } = new UrlOpenerConsole();
        public InAppOpenerConsole InAppBrowser { get; } = new InAppOpenerConsole();
        public GoogleAnalyticsCollectHandler Collect { get; } = new GoogleAnalyticsCollectHandler();
        /// <summary>
        /// The one dispatcher every factory, reactivation service, Stripe cart factory and PayPal
        /// link generator receives.
        /// </summary>
        public AnalyticsDispatcher Analytics { get; }
        /// <summary>
        /// For a wizard built by hand; each factory below has its own.
        /// </summary>
        public LicenseServer LicenseServer { get; } = new LicenseServer();
        /// <summary>
        /// One statistics object shared by all factories, so key activations from every pack are
        /// counted together.
        /// </summary>
        public KeyActivationStatistics KeyActivations { get; } = new KeyActivationStatistics();
        public PaymentAnalyticsRecorder PaymentAnalytics { get; } = new PaymentAnalyticsRecorder();
        public StripeBillingServer Stripe { get; } = new StripeBillingServer();
        public PaymentParametersBuilder PaymentParameters { get; } = new PaymentParametersBuilder();
        public KeyValidationTextProvider KeyTexts { get; } = new KeyValidationTextProvider("Thank you! The pack is activated.");
        /// <summary>
        /// One executor instance handed to every payment system and every factory.
        /// </summary>
        public IExecutor Executor { get; } = new SyncExecutor();

        /// <summary>
        /// What the host's Giraffe display condition answers: whether the discount offer is shown
        /// after the offer is closed.
        /// </summary>
        public bool ShowDiscountOffer { get; set; } = true;

        /// <summary>
        /// The same provider goes to the offers factories and to most wizard factories, so every
        /// offer is priced in one currency.
        /// </summary>
        public FixedOfferCurrencyProvider Currency { get; } = new FixedOfferCurrencyProvider(Monetization.Payments.Currency.Usd);
        private FixedEnvironmentProvider Environment { get; } = new FixedEnvironmentProvider(ApplicationEnvironment.Production);
        /// <summary>
        /// Expression-bodied, so each read builds a new PackOffersFactory. Program.PrintOffers
        /// reads it once and keeps that instance for all packs.
        /// </summary>
        public PackOffersFactory Offers => new PackOffersFactory(Currency);
        public UnlimitedDownloadsGift Gift { get; } = new UnlimitedDownloadsGift();
        /// <summary>
        /// Rebuilt on each read. The lambda reads ShowDiscountOffer each time it runs, so changing
        /// the property after the factories are built still changes what the condition answers.
        /// </summary>
        private IBusinessFeature Giraffe => new FvcGiraffeDisplayCondition(() => ShowDiscountOffer);
        /// <summary>
        /// Calls PackAnalyticsSender.Create() again on every read, so factories that take two offer
        /// analytics arguments get the results of two separate calls.
        /// </summary>
        private PackAnalyticsSender OfferAnalytics => PackAnalyticsSender.Create();

        /// <summary>
        /// The pack name, for example "Gold", selects that pack's entry in the price text for
        /// Country. The numeric literals after the extractor are passed unchanged and are the same
        /// for every pack except Premium, which builds its own list. Each call returns a new
        /// provider.
        /// </summary>
        public SubscriptionPricesProvider Prices(string pack) => new SubscriptionPricesProvider(new PriceExtractor(_prices, Country, pack),
            0.95, 4.95, 1, "W", 1.95, 9.95, 6, "M", 29.95, 9.95, 19.95, 59.95, 14.95, 50);

        /// <summary>
        /// A two-price provider used by SuperSale, both exit offers and Infinite; the pack name
        /// works the same way as in Prices.
        /// </summary>
        public PackTwoPricesProvider UnlimitedPrices(string pack) => new PackTwoPricesProvider(new PriceExtractor(_prices, Country, pack),
            19.95, 29.95, 14.95, 50);

        /// <summary>
        /// prices may be null: the exit offers, Premium, both super sales and Infinite call
        /// PayPal() without it, so their link generator gets null. Each call creates a new
        /// HttpClient over a new PaymentLinkServer.
        /// </summary>
        public IPaymentSystem PayPal(ISubscriptionPricesProvider prices = null) => new PayPalSystem(Executor, Browser,
            new PayPalLinkGenerator(Environment, Analytics, new HttpClient(new PaymentLinkServer()), Culture, prices), PaymentAnalytics);

        /// <summary>
        /// Rebuilt on each read. It is the default for FastSpring() and the link generator used by
        /// every in-app FastSpring system.
        /// </summary>
        private ILinkGenerator FvcFastSpringLinks => new FvcFastSpringLinkGenerator(Country, PaymentAnalytics, new DirectContextualCommerceUriProvider(Environment));

        /// <summary>
        /// When links is null the FVC generator is used. FvdExitOffer and Premium pass their own
        /// FVD contextual commerce generator, and Infinite passes FacFastSpringLinkGenerator.
        /// </summary>
        public IPaymentSystem FastSpring(ILinkGenerator links = null) => new FastSpringSystem(Executor, Browser, links ?? FvcFastSpringLinks, PaymentAnalytics);

        public IPaymentSystem InAppFastSpring() => new InAppFastspringPaymentSystem(FvcFastSpringLinks, PaymentAnalytics, InAppBrowser);

        /// <summary>
        /// Each call builds a separate service with its own dialog shower, ReactivationServer and
        /// hash calculator, so no two factories share reactivation state.
        /// </summary>
        public IReactivateKeyService Reactivation() => new ReactivateKeyService(new DravotoDialogShowerConsole(),
            new ReactivateKeyApi(new ReactivationServer(), Environment), new SoftwareHashCalculator(), new ReactivateKeyTextProvider(), Analytics);

        /// <summary>
        /// Every cart factory wraps the single Stripe property in a new StripePayments, so all
        /// Stripe charges from all packs end up on one billing server.
        /// </summary>
        public IStripeShoppingCartViewModelFactory StripeCarts() => new StripeShoppingCartViewModelFactory(Navigator,
            new StripeCheckoutTextProviderFactory(), new StripePayments(Stripe), new StripeLegalDocumentsOpener(Browser), Analytics,
            new HostEmailValidator());

        /// <summary>
        /// Wraps the pack-specific "installed" texts in a console dialog shower; every factory gets
        /// a new one.
        /// </summary>
        private INotifyDialogShower Dialog(IPackInstalledTextProvider texts) => new NotifyDialogShowerConsole(texts);

        /// <summary>
        /// Gives RemoveBranding, Mp3 and Infinite a plain BasePack with a new key store. The caller
        /// passes the same licence server it gives the factory, so the pack and the factory check
        /// keys against one server.
        /// </summary>
        private static IPack NewPack(LicenseServer licenseServer) => new BasePack(new LicenseKeyStore(), licenseServer);

        /// <summary>
        /// Gold passes prices both to the factory and to PayPal, so the displayed offers and the
        /// PayPal links use one provider. Gold is also one of the few factories that receives the
        /// referral service and PaymentParameters.
        /// </summary>
        public IGoldPackSellingWizardFactory Gold()
        {
            var licenseServer = new LicenseServer();
            var prices = Prices("Gold");
            return new GoldPackSellingWizardFactory(new GoldPack(new LicenseKeyStore(), licenseServer), Navigator, prices, Currency,
                KeyTexts, licenseServer, Dialog(new GoldPackInstalledTextProvider()), Executor, KeyActivations, Analytics, PayPal(prices),
                Reactivation(), new ReferralSystemService(Browser, new CultureInfo(Culture)), Giraffe, Offers, PaymentParameters,
                new DefaultOfferDesignProvider(), OfferAnalytics, OfferAnalytics, StripeCarts(), PaymentAnalytics);
        }

        /// <summary>
        /// Same wiring as Gold without the referral service and without PaymentParameters.
        /// </summary>
        public ISubtitlesPackSellingWizardFactory Subtitles()
        {
            var licenseServer = new LicenseServer();
            var prices = Prices("Subtitles");
            return new SubtitlesPackSellingWizardFactory(new SubtitlesPack(new LicenseKeyStore(), licenseServer), Navigator, prices,
                Currency, KeyTexts, licenseServer, Dialog(new SubtitlesPackInstalledTextProvider()), Executor, KeyActivations, Analytics,
                PayPal(prices), Reactivation(), Giraffe, Offers, new DefaultOfferDesignProvider(), OfferAnalytics, OfferAnalytics, StripeCarts(),
                PaymentAnalytics);
        }

        /// <summary>
        /// The design provider is given as a lambda rather than an instance. countdown stays null
        /// unless the caller supplies one, and Manager supplies none.
        /// </summary>
        public IRemoveBrandingPackSellingWizardFactory RemoveBranding(ICountdown countdown = null)
        {
            var licenseServer = new LicenseServer();
            var prices = Prices("RemoveBranding");
            return new RemoveBrandingPackSellingWizardFactory(NewPack(licenseServer), Navigator, prices, Currency, KeyTexts, licenseServer,
                Dialog(new RemoveBrandingPackInstalledTextProvider()), Executor, KeyActivations, Analytics, PayPal(prices), Reactivation(),
                Giraffe, Offers, PaymentParameters, () => new DefaultOfferDesignProvider(), OfferAnalytics, OfferAnalytics, StripeCarts(),
                PaymentAnalytics, countdown);
        }

        /// <summary>
        /// Besides PayPal, SuperSpeed gets FastSpring, in-app FastSpring and the
        /// AlwaysNotCompatible checker, plus the already-have-key text factory. It takes no
        /// PaymentParameters.
        /// </summary>
        public ISuperSpeedPackSellingWizardFactory SuperSpeed()
        {
            var licenseServer = new LicenseServer();
            var prices = Prices("SuperSpeed");
            return new SuperSpeedPackSellingWizardFactory(new SuperSpeedPack(new LicenseKeyStore(), licenseServer), Navigator, prices,
                Currency, KeyTexts, new AlreadyHaveKeyTextProvidersFactory(), licenseServer, Dialog(new SuperSpeedPackInstalledTextProvider()),
                Executor, KeyActivations, Analytics, PayPal(prices), FastSpring(), InAppFastSpring(), new AlwaysNotCompatibleCompatibilityChecker(),
                Reactivation(), Giraffe, Offers, new DefaultOfferDesignProvider(), OfferAnalytics, OfferAnalytics, StripeCarts(), PaymentAnalytics);
        }

        /// <summary>
        /// Wired like Subtitles but with WebPack and the Web prices entry.
        /// </summary>
        public IWebPackSellingWizardFactory Web()
        {
            var licenseServer = new LicenseServer();
            var prices = Prices("Web");
            return new WebPackSellingWizardFactory(new WebPack(new LicenseKeyStore(), licenseServer), Navigator, prices, Currency,
                KeyTexts, licenseServer, Dialog(new WebPackInstalledTextProvider()), Executor, KeyActivations, Analytics, PayPal(prices),
                Reactivation(), Giraffe, Offers, new DefaultOfferDesignProvider(), OfferAnalytics, OfferAnalytics, StripeCarts(), PaymentAnalytics);
        }

        /// <summary>
        /// Mp3 uses a BasePack and a generic installed-text provider named "Mp3 Pack". Its
        /// PaymentParameters argument comes last, after PaymentAnalytics.
        /// </summary>
        public IMp3PackSellingWizardFactory Mp3()
        {
            var licenseServer = new LicenseServer();
            var prices = Prices("Mp3");
            return new Mp3PackSellingWizardFactory(NewPack(licenseServer), Navigator, prices, Currency, KeyTexts, licenseServer,
                Dialog(new PackInstalledTextProvider("Mp3 Pack")), Executor, KeyActivations, Analytics, PayPal(prices), Reactivation(),
                new ReferralSystemService(Browser, new CultureInfo(Culture)), Giraffe, Offers, new DefaultOfferDesignProvider(), OfferAnalytics,
                OfferAnalytics, StripeCarts(), PaymentAnalytics, PaymentParameters);
        }

        /// <summary>
        /// Mega gets neither Currency nor the Giraffe condition, and uses
        /// MegaPackOfferDesignProvider.
        /// </summary>
        public IMegaPackSellingWizardFactory Mega()
        {
            var licenseServer = new LicenseServer();
            var prices = Prices("Mega");
            return new MegaPackSellingWizardFactory(new MegaPack(new LicenseKeyStore(), licenseServer), Navigator, prices, KeyTexts,
                licenseServer, Dialog(new MegaPackInstalledTextProvider()), Executor, KeyActivations, Analytics, PayPal(prices), Reactivation(),
                Offers, new MegaPackOfferDesignProvider(), OfferAnalytics, PaymentParameters, StripeCarts(), PaymentAnalytics);
        }

        /// <summary>
        /// Its offer analytics go to the MegaPackEverywhere split test, which must have been added.
        /// </summary>
        public IMegaPackSellingWizardFactory MegaEverywhere()
        {
            // Unlike Mega, this factory sends its offer and discount analytics through its own
            // senders built on the shared dispatcher rather than OfferAnalytics. It also adds the
            // FastSpring payment systems and the compatibility checker, and receives no Stripe
            // cart factory.
            var licenseServer = new LicenseServer();
            var prices = Prices("MegaEverywhere");
            return new MegaPackEverywhereSellingWizardFactory(new MegaPack(new LicenseKeyStore(), licenseServer), Navigator, prices,
                Currency, KeyTexts, licenseServer, Dialog(new MegaPackInstalledTextProvider()), Executor, KeyActivations, Analytics,
                PayPal(prices), FastSpring(), InAppFastSpring(), new AlwaysNotCompatibleCompatibilityChecker(), Reactivation(), Giraffe, Offers,
                new MegaPackEverywhereOfferDesignProvider(), new MegaPackEverywhereOfferAnalyticsSender(Analytics), PaymentParameters,
                new MegaPackEverywhereDiscountOfferAnalyticsSender(Analytics));
        }

        public IFvcSuperSalePackSellingWizardFactory FvcSuperSale()
        {
            // No subscription prices are built here. The super sale uses the two-price "SuperSale"
            // entry, PayPal without prices, and a packs-set model fixed to GoldBrandingPremium
            // with the literals 39.95 and 19.95.
            var licenseServer = new LicenseServer();
            return new FvcSuperSalePackSellingWizardFactory(new SuperSalePack(new LicenseKeyStore(), licenseServer), Navigator, KeyTexts,
                licenseServer, Dialog(new SuperSalePackInstalledTextProvider()), Executor, KeyActivations, Analytics, UnlimitedPrices("SuperSale"),
                PayPal(), Reactivation(), Offers, Currency, OfferAnalytics,
                new SuperSalePacksSetModel(SuperSalePacksSet.GoldBrandingPremium, 39.95, 19.95), new CultureInfo(Culture), StripeCarts(),
                PaymentAnalytics, PaymentParameters);
        }

        /// <summary>
        /// The King level exit offer of the video downloader: one unlimited premium pack offer paid
        /// by PayPal or FastSpring.
        /// </summary>
        public IPackThroughExitOfferSellingWizardFactory FvdExitOffer()
        {
            // Sells a PremiumPack priced from the "ExitOffer" entry. FastSpring gets the FVD
            // contextual commerce generator in place of the FVC default, and the events factory is
            // tagged App.Fvd.
            var licenseServer = new LicenseServer();
            return new FvdPackThroughExitOfferSellingWizardFactory(new PremiumPack(new LicenseKeyStore(), licenseServer),
                Products.DravotoVideoDownloaderUnlimitedLifetime, Analytics, Navigator, UnlimitedPrices("ExitOffer"), Currency, KeyTexts,
                licenseServer, Dialog(new PremiumPackInstalledTextProvider()), Executor, KeyActivations, PayPal(),
                FastSpring(new FvdFastSpringContextualCommerceLinkGenerator(Country, PaymentAnalytics, Environment)), Reactivation(),
                new ExitOfferEventsFactory(App.Fvd));
        }

        /// <summary>
        /// Its wizards build ExitOfferTextProvider, which needs WPF: CreateInstance does not run
        /// under Mono.
        /// </summary>
        public IPackThroughExitOfferSellingWizardFactory FvcExitOffer()
        {
            // Sells a GoldPack from the same "ExitOffer" prices, with PayPal and Stripe but no
            // FastSpring. Manager does not call this method.
            var licenseServer = new LicenseServer();
            return new FvcPackThroughExitOfferSellingWizardFactory(new GoldPack(new LicenseKeyStore(), licenseServer), Analytics,
                Navigator, UnlimitedPrices("ExitOffer"), Currency, KeyTexts, licenseServer, Dialog(new GoldPackInstalledTextProvider()),
                Executor, KeyActivations, PayPal(), Reactivation(), Offers, new ExitOfferEventsFactory(App.Fvc), PaymentAnalytics, StripeCarts());
        }

        /// <summary>
        /// Its wizards build TrialExitOfferTextProvider, which needs WPF: CreateInstance does not
        /// run under Mono.
        /// </summary>
        public IPackThroughExitOfferSellingWizardFactory TrialExitOffer()
        {
            // Has neither a price provider nor PayPal: payment runs only through FastSpring and
            // in-app FastSpring for a MegaPack.
            var licenseServer = new LicenseServer();
            return new TrialAfterExitOfferSellingWizardFactory(new MegaPack(new LicenseKeyStore(), licenseServer), Analytics,
                Navigator, KeyTexts, licenseServer, Dialog(new MegaPackInstalledTextProvider()), Executor, KeyActivations, FastSpring(),
                InAppFastSpring(), new AlwaysNotCompatibleCompatibilityChecker(), Reactivation());
        }

        public IPremiumPackSellingWizardFactory Premium()
        {
            var licenseServer = new LicenseServer();
            // Premium builds its own subscription provider with a separate literal list and passes
            // that one instance in both of the factory's last two price slots.
            var prices = new SubscriptionPricesProvider(new PriceExtractor(_prices, Country, "Premium"),
                1.95, 9.95, 1, "M", 4.95, 39.95, 6, "M", 59.95, 19.95, 79.95, 99.95, 29.95, 50);
            // The FVD display condition reads the same ShowDiscountOffer property as Giraffe. Gift
            // is the shared property, so every Premium factory gets the same gift object.
            return new FvdRemoveBrandingPackSellingWizardFactory(new PremiumPack(new LicenseKeyStore(), licenseServer), Navigator,
                Currency, KeyTexts, licenseServer, Dialog(new PremiumPackInstalledTextProvider()), Executor, KeyActivations, PayPal(),
                FastSpring(new FvdFastSpringContextualCommerceLinkGenerator(Country, PaymentAnalytics, Environment)),
                new FvdRemoveBrandingPackFormsTextProvider(), new PremiumPackFeaturesTextProvider(), Reactivation(),
                new FvdGiraffeDisplayCondition(() => ShowDiscountOffer), Gift, Analytics, PaymentParameters, new FvdPackOffersFactory(Currency),
                prices, prices);
        }

        public IFvdSuperSalePackSellingWizardFactory FvdSuperSale()
        {
            var licenseServer = new LicenseServer();
            // The FVD super sale adds FastSpring, in-app FastSpring, the compatibility checker and
            // the referral service to what FvcSuperSale gets, and has no Stripe carts.
            return new FvdSuperSalePackSellingWizardFactory(new SuperSalePack(new LicenseKeyStore(), licenseServer), Navigator, KeyTexts,
                new AlreadyHaveKeyTextProvidersFactory(), licenseServer, Dialog(new SuperSalePackInstalledTextProvider()), Executor,
                KeyActivations, Analytics, UnlimitedPrices("SuperSale"), PayPal(), FastSpring(), InAppFastSpring(),
                new AlwaysNotCompatibleCompatibilityChecker(), Reactivation(), new ReferralSystemService(Browser, new CultureInfo(Culture)),
                Offers, Currency, OfferAnalytics, new SuperSalePacksSetModel(SuperSalePacksSet.GoldBrandingPremium, 39.95, 19.95),
                new CultureInfo(Culture));
        }

        public IInfinitePackSellingWizardFactory Infinite()
        {
            var licenseServer = new LicenseServer();
            // One two-price provider fills both price slots. FastSpring uses the FAC link
            // generator.
            var prices = UnlimitedPrices("Infinite");
            return new InfinitePackSellingWizardFactory(NewPack(licenseServer), Navigator, Currency, prices, prices, KeyTexts, licenseServer,
                Dialog(new InfinitePackInstalledTextProvider()), Executor, KeyActivations, Analytics, PayPal(),
                FastSpring(new FacFastSpringLinkGenerator()), Reactivation());
        }

        public IAlreadyHaveKeyWizardFactory AlreadyHaveKey()
        {
            // Checks keys for a GoldPack named "Gold Pack" and passes "FVD" as the host's short
            // name.
            var licenseServer = new LicenseServer();
            return new AlreadyHaveKeyWizardFactory(new GoldPack(new LicenseKeyStore(), licenseServer), "Gold Pack", Navigator,
                new AlreadyHaveKeyTextProvidersFactory(), licenseServer, Reactivation(), KeyActivations,
                Dialog(new GoldPackInstalledTextProvider()), Analytics, new HostApplicationShortName("FVD"));
        }

        /// <summary>
        /// The host's entry: every family's factory. The exit offer is the downloader's King level
        /// one, which runs under Mono; the super sale is the downloader's unless fvcSuperSale is set.
        /// </summary>
        public SellingWizardsManager Manager(bool fvcSuperSale = false)
        {
            // Arguments are evaluated left to right, so the factories are built in this order,
            // each with its own new licence server, and every Manager call builds a complete new
            // set. With fvcSuperSale true, the FVD super sale slot receives null while
            // FvcSuperSale is passed either way. FvcExitOffer is not among these arguments.
            return new SellingWizardsManager(Gold(), Subtitles(), RemoveBranding(), SuperSpeed(), Web(), Mp3(), Mega(), MegaEverywhere(),
                fvcSuperSale ? null : FvdSuperSale(), FvcSuperSale(), FvdExitOffer(), AlreadyHaveKey(), TrialExitOffer());
        }
    }
}
