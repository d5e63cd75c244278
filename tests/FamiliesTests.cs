/*
 * Drives whole selling wizards through a console navigator. Each test builds a wizard with its
 * factory from the shared fields, starts it, presses named commands on the current view model, and
 * checks the wizard state, the last opened URL, the recorded analytics events and how often
 * Completed fired. The tests read results right after each press, which relies on the SyncExecutor
 * given to the payment systems and wizards. The constructor gives each test instance a fresh
 * SplitTests service with an empty distribution list. Helpers that build several wizards in one
 * test share the navigator, browser and analytics, so the assertions look at the latest URL and at
 * event counts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Analytics;
using Analytics.Events;
using Analytics.Events.FAC;
using Analytics.Events.FVC;
using Analytics.Events.FVD.PremiumPack;
using Common.Experiments.Tools;
using Common.Tools;
using Common.Tools.HashCalculators;
using Monetization.Model.FVC;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Packs.SuperSale;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.Giraffe;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackInstalled;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.Downloader;
using Monetization.Wizards.SuperSale;
using SplitTesting;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The premium (Fvd remove branding), Fvd super sale, Infinite and already-have-key wizards,
    /// each built by its factory over the stand-ins. The view models and link generators read
    /// SplitTests, which is static.
    /// </summary>
    [Collection("SplitTests")]
    public class FamiliesTests
    {
        /// <summary>
        /// Used both as a typed key and as a stored key; the tests expect it echoed back in
        /// validation results, analytics events and the installed-key page.
        /// </summary>
        private const string Key = "ABCD-EFGH-1234";

        /// <summary>
        /// Holds the open view models and the current one; Press always acts on Current.
        /// </summary>
        private readonly ConsoleNavigator _navigator = new ConsoleNavigator();
        /// <summary>
        /// Events accumulate over the whole test; Single assertions therefore also check that
        /// exactly one event of a type was sent.
        /// </summary>
        private readonly RecordingAnalytics _analytics = new RecordingAnalytics();
        /// <summary>
        /// The tests check the last URL the payment and referral code opened.
        /// </summary>
        private readonly UrlOpenerConsole _browser = new UrlOpenerConsole();
        private readonly LicenseServer _licenseServer = new LicenseServer();
        private readonly FixedOfferCurrencyProvider _currency = new FixedOfferCurrencyProvider(Currency.Usd);
        /// <summary>
        /// Production environment, unlike the staging one used in the catalogue tests.
        /// </summary>
        private readonly FixedEnvironmentProvider _environment = new FixedEnvironmentProvider(ApplicationEnvironment.Production);
        /// <summary>
        /// The premium wizard adds the fvd_premium_pack_from parameter on Start and removes it on
        /// completion, as the first test checks.
        /// </summary>
        private readonly PaymentParametersBuilder _paymentParameters = new PaymentParametersBuilder();

        public FamiliesTests()
        {
            var service = new SplitTestingService(new SettingsVariantStorage(), new RemoteExperimentsServer("[]"), new Common.Tools.Random());
            service.Initialize();
            SplitTests.Clear();
            SplitTests.InitWith(service);
        }

        /// <summary>
        /// This PayPal generator gets no prices provider, unlike the one in the catalogue tests.
        /// </summary>
        private IPaymentSystem PayPal() => new PayPalSystem(new SyncExecutor(), _browser,
            new PayPalLinkGenerator(_environment, _analytics, new HttpClient(new PaymentLinkServer()), "en-US"), null);

        private IPaymentSystem FastSpring(ILinkGenerator links) => new FastSpringSystem(new SyncExecutor(), _browser, links, null);

        /// <summary>
        /// A new reactivation service for each wizard, backed by ReactivationServer.
        /// </summary>
        private IReactivateKeyService Reactivation() => new ReactivateKeyService(new DravotoDialogShowerConsole(),
            new ReactivateKeyApi(new ReactivationServer(), _environment), new SoftwareHashCalculator(), new ReactivateKeyTextProvider(), _analytics);

        /// <summary>
        /// The JSON table is empty; the discount offer is expected at 29.95, a value that appears
        /// only among these arguments.
        /// </summary>
        private SubscriptionPricesProvider Prices() => new SubscriptionPricesProvider(new PriceExtractor("{}", "US", "premium"),
            1.95, 9.95, 1, "M", 4.95, 39.95, 6, "M", 59.95, 19.95, 79.95, 99.95, 29.95, 50);

        /// <summary>
        /// The gift is passed in so tests can check IsObtained afterwards. The giraffe flag feeds
        /// the display condition: when it is false, closing the offer skips the discount offer and
        /// goes to the gift. The same prices object is passed twice.
        /// </summary>
        private IPremiumPackSellingWizard Premium(UnlimitedDownloadsGift gift, bool giraffe = true)
        {
            var prices = Prices();
            return new FvdRemoveBrandingPackSellingWizardFactory(new PremiumPack(new LicenseKeyStore(), _licenseServer), _navigator, _currency,
                new KeyValidationTextProvider("Thank you"), _licenseServer, new NotifyDialogShowerConsole(new PremiumPackInstalledTextProvider()),
                new SyncExecutor(), new KeyActivationStatistics(), PayPal(),
                FastSpring(new FvdFastSpringContextualCommerceLinkGenerator("US", null, _environment)),
                new FvdRemoveBrandingPackFormsTextProvider(), new PremiumPackFeaturesTextProvider(), Reactivation(),
                new FvdGiraffeDisplayCondition(() => giraffe), gift, _analytics, _paymentParameters, new FvdPackOffersFactory(_currency), prices, prices)
                .CreateInstance(FvdPremiumPackPurchaseFormSource.FromPopupNotification);
        }

        /// <summary>
        /// Returns the factory rather than a wizard, because the tests choose between
        /// CreateInstance and CreateOneClickToCheckoutInstance.
        /// </summary>
        private FvdSuperSalePackSellingWizardFactory SuperSale()
        {
            return new FvdSuperSalePackSellingWizardFactory(new SuperSalePack(new LicenseKeyStore(), _licenseServer), _navigator,
                new KeyValidationTextProvider("Thank you"), new AlreadyHaveKeyTextProvidersFactory(), _licenseServer,
                new NotifyDialogShowerConsole(new SuperSalePackInstalledTextProvider()), new SyncExecutor(), new KeyActivationStatistics(), _analytics,
                new PackTwoPricesProvider(new PriceExtractor("{}", "US", "supersale"), 19.95, 39.95, 14.95, 50), PayPal(),
                FastSpring(new FvcFastSpringLinkGenerator("US", null, new DirectContextualCommerceUriProvider(_environment))), null,
                new AlwaysNotCompatibleCompatibilityChecker(), Reactivation(), new ReferralSystemService(_browser, new CultureInfo("en-US")),
                new PackOffersFactory(_currency), _currency, PackAnalyticsSender.Create(),
                new SuperSalePacksSetModel(SuperSalePacksSet.GoldBrandingPremium, 39.95, 19.95), new CultureInfo("en-US"));
        }

        /// <summary>
        /// storedKey seeds the license key store; the installed-key test passes Key so the page
        /// shows it.
        /// </summary>
        private IInfinitePackSellingWizard Infinite(string storedKey = null)
        {
            var prices = new PackTwoPricesProvider(new PriceExtractor("{}", "US", "infinite"), 19.95, 29.95, 14.95, 50);
            return new InfinitePackSellingWizardFactory(new BasePack(new LicenseKeyStore(storedKey), _licenseServer), _navigator, _currency,
                prices, prices, new KeyValidationTextProvider("Thank you"), _licenseServer,
                new NotifyDialogShowerConsole(new InfinitePackInstalledTextProvider()), new SyncExecutor(), new KeyActivationStatistics(),
                _analytics, PayPal(), FastSpring(new FacFastSpringLinkGenerator()), Reactivation()).CreateInstance();
        }

        /// <summary>
        /// Looks up the command by name on the current view model and executes it with a null
        /// parameter.
        /// </summary>
        private void Press(string command) => ConsoleNavigator.FindCommand(_navigator.Current, command).Execute(null);

        [Fact]
        public void PremiumWizardPaysByPayPalThenClosesThroughDiscountOfferToGift()
        {
            var gift = new UnlimitedDownloadsGift();
            var wizard = Premium(gift);
            var completed = 0;
            wizard.Completed += () => completed++;

            wizard.Start();
            // Start sends exactly one event, the offer-shown event.
            Assert.IsType<FvdShowRemoveBrandingOfferEvent>(Assert.Single(_analytics.Events));
            Assert.True(_paymentParameters.IsExistsAdditionalParameter("fvd_premium_pack_from"));
            // PayPal pays for the unlimited product and leaves the wizard waiting for a key.
            Press("PayPalCommand");

            Assert.StartsWith("https://www.paypal.com/", _browser.LastUrl.AbsoluteUri);
            Assert.Contains("item_name=dravotovideodownloaderpremiumpackunlimited", _browser.LastUrl.AbsoluteUri);
            var click = _analytics.Events.OfType<FvdClickPayOnPaymentButtonEvent>().Single();
            Assert.Equal("paypal", click.PaySystem);
            Assert.Equal(PremiumPackSellingState.EnterKey, wizard.State);

            // Closing the key step does not end the wizard; it moves on to the discount offer and
            // reports its price.
            Press("CloseCommand");
            Assert.Equal(PremiumPackSellingState.DiscountOffer, wizard.State);
            Assert.Equal("29.95", _analytics.Events.OfType<FvdShowDiscountOfferEvent>().Single().Price);

            // The next close shows the gift popup and marks the gift obtained, but Completed has
            // not fired yet.
            Press("CloseCommand");
            Assert.IsType<UnlimitedDownloadsGiftPopupViewModel>(_navigator.Current);
            Assert.True(gift.IsObtained);
            Assert.Equal(0, completed);

            // Continue completes once, closes the gift popup and removes the payment parameter the
            // wizard added at start.
            Press("ContinueCommand");
            Assert.Equal(1, completed);
            Assert.False(_navigator.OpenViewModels.OfType<UnlimitedDownloadsGiftPopupViewModel>().Any());
            Assert.False(_paymentParameters.IsExistsAdditionalParameter("fvd_premium_pack_from"));
        }

        [Fact]
        public void PremiumDiscountOfferPaysThePremiumPackSaleThenAsksForTheKey()
        {
            // Each tuple is a pay command with the product and price text expected in the opened
            // URL: PayPal puts them in item_name and amount, and the card link puts them in the
            // path and price.
            var payments = new[] { ("PayPalCommand", "item_name=premiumpacksale", "amount=29.95"), ("PayWithCardCommand", "/premiumpacksale?", "price=29.95") };
            foreach (var (command, product, price) in payments)
            {
                // A fresh wizard per payment way, with the gift already obtained; the navigator,
                // browser and analytics stay shared across iterations.
                var wizard = Premium(new UnlimitedDownloadsGift(isObtained: true));
                var completed = 0;
                wizard.Completed += () => completed++;
                wizard.Start();
                // With the giraffe condition on, closing the offer leads to the discount offer,
                // where the pay command is pressed.
                Press("CloseCommand");
                Press(command);

                Assert.Contains(product, _browser.LastUrl.AbsoluteUri);
                Assert.Contains(price, _browser.LastUrl.AbsoluteUri);
                Assert.Equal(PremiumPackSellingState.EnterKeyFromDiscount, wizard.State);
                // Closing the key step reached from the discount offer completes the wizard
                // directly.
                Press("CloseCommand");
                Assert.Equal(1, completed);
            }
        }

        [Fact]
        public void PremiumBarrierAcceptGivesWayToOfferAndCloseSkipsObtainedGift()
        {
            var accepted = Premium(new UnlimitedDownloadsGift());
            // The barrier is the video-duration popup. Accepting it moves to Offer, and only the
            // pack page is left open.
            accepted.StartWithBarrier();
            Assert.IsType<VideoDurationConstraintPopupViewModel>(_navigator.Current);
            Press("GetPackCommand");
            Assert.Equal(PremiumPackSellingState.Offer, accepted.State);
            Assert.IsType<PackStateViewModel>(Assert.Single(_navigator.OpenViewModels));

            var closed = Premium(new UnlimitedDownloadsGift(isObtained: true));
            var completed = 0;
            closed.Completed += () => completed++;
            // Closing the barrier of the second wizard completes it, leaves its state at Initial,
            // and leaves no barrier or gift view open.
            closed.StartWithBarrier();
            Press("CloseCommand");
            Assert.Equal(1, completed);
            Assert.Equal(PremiumPackSellingState.Initial, closed.State);
            Assert.DoesNotContain(_navigator.OpenViewModels, w => w is IBarrierViewModel || w is IGiftViewModel);
        }

        [Fact]
        public void PremiumOfferCloseGoesStraightToGiftWhenDiscountOfferDoesNotApply()
        {
            // Giraffe off: closing the offer goes straight to GiftShow, and no discount offer
            // event is sent.
            var wizard = Premium(new UnlimitedDownloadsGift(), giraffe: false);
            wizard.Start();
            Press("CloseCommand");

            Assert.Equal(PremiumPackSellingState.GiftShow, wizard.State);
            Assert.Empty(_analytics.Events.OfType<FvdShowDiscountOfferEvent>());
        }

        [Fact]
        public void FvdSuperSaleWizardPaysByFastSpringChecksKeyOpensReferralAndCompletesOnClose()
        {
            var wizard = SuperSale().CreateInstance();
            var completed = 0;
            wizard.Completed += () => completed++;

            wizard.Start();
            Assert.IsType<SuperSalePackShowOfferEvent>(Assert.Single(_analytics.Events));
            // Card payment opens the super sale FastSpring link, records "fastspring" as the
            // payment system and waits for a key.
            Press("PayWithCardCommand");

            Assert.Contains("supersale", _browser.LastUrl.AbsoluteUri);
            Assert.Equal("fastspring", _analytics.Events.OfType<SuperSalePaymentButtonClickEvent>().Single().PaymentSystem);
            Assert.Equal(FvdSuperSalePackSellingState.EnterKey, wizard.State);

            // SetProperty returns true when the Key property was set; the typed key then appears
            // in the validation result, which is not valid.
            Assert.True(ConsoleNavigator.SetProperty(_navigator.Current, "Key", Key));
            var enterKey = ((ISuperSalePackStateViewModel)_navigator.Current).EnterKeyViewModel;
            Assert.False(enterKey.KeyValidationResult.IsKeyValid);
            Assert.Equal(Key, enterKey.KeyValidationResult.Key);

            // Opens the referral page for the en-US culture, reports the typed key, and moves the
            // state to EnterKeyTyping.
            Press("GetFreeKeyCommand");
            Assert.Equal("https://www.vendor.example/en/refer_friend/", _browser.LastUrl.AbsoluteUri);
            Assert.Equal(Key, _analytics.Events.OfType<GetFreeKeyButtonPressedEvent>().Single().Key);
            Assert.Equal(FvdSuperSalePackSellingState.EnterKeyTyping, wizard.State);

            Press("CloseCommand");
            Assert.Equal(1, completed);
        }

        [Fact]
        public void FvdSuperSaleOneClickOpensCheckoutThenKeyWindowAndCancelCompletes()
        {
            // The one-click variant opens the checkout on Start and shows only the key window;
            // closing it completes the wizard and leaves nothing open.
            var wizard = SuperSale().CreateOneClickToCheckoutInstance();
            var completed = 0;
            wizard.Completed += () => completed++;

            wizard.Start();
            Assert.Contains("supersale", _browser.LastUrl.AbsoluteUri);
            Assert.IsType<AlreadyHaveKeyViewModel>(_navigator.Current);

            Press("CloseCommand");
            Assert.Equal(1, completed);
            Assert.Empty(_navigator.OpenViewModels);
        }

        [Fact]
        public void InfiniteWizardShowsBarrierThenOfferAndPaysUnlimitedByPayPal()
        {
            var wizard = Infinite();
            var completed = 0;
            wizard.Completed += () => completed++;

            wizard.Start();
            // Start shows the audio-duration barrier and sends a single barrier event.
            Assert.IsType<AudioDurationConstraintPopupViewModel>(_navigator.Current);
            Assert.IsType<InfinitePackShowBarrierEvent>(Assert.Single(_analytics.Events));

            // Accepting the barrier leaves only the pack page open and reports one purchase form
            // show.
            Press("GetPackCommand");
            Assert.IsType<PackStateViewModel>(Assert.Single(_navigator.OpenViewModels));
            Assert.Single(_analytics.Events.OfType<InfinitePackPurchaseFormShowEvent>());

            Press("PayPalCommand");
            Assert.Contains("item_name=dravotoaudioconverterinfinitepackunlimited", _browser.LastUrl.AbsoluteUri);
            Assert.Equal("pay_selected_unlimited", _analytics.Events.OfType<InfinitePackPayPalUnlimitedClickEvent>().Single().Action);

            Press("CloseCommand");
            Assert.Equal(1, completed);
        }

        [Fact]
        public void InfiniteBarrierCloseCompletesAndInstalledKeyPageClosesWithoutCompleting()
        {
            // Closing the barrier completes the wizard without ever showing the purchase form.
            var barrier = Infinite();
            var completed = 0;
            barrier.Completed += () => completed++;
            barrier.Start();
            Press("CloseCommand");
            Assert.Equal(1, completed);
            Assert.Empty(_navigator.OpenViewModels);
            Assert.Empty(_analytics.Events.OfType<InfinitePackPurchaseFormShowEvent>());

            var installed = Infinite(Key);
            // The same counter is reused, so staying at 1 after the close below shows that the
            // installed-key page does not complete.
            installed.Completed += () => completed++;
            installed.ShowEnterKeyInstalled();
            var page = (PackStateViewModel)_navigator.Current;
            Assert.Equal(Key, page.EnterKeyViewModel.Key);
            Assert.True(page.EnterKeyViewModel.IsEnterKeyFieldDisabled);

            Press("CloseCommand");
            Assert.Equal(1, completed);
        }

        /// <summary>
        /// "Gold Pack" is the name used in the success text, and "FVD" is the short name the closed
        /// event reports.
        /// </summary>
        private IAlreadyHaveKeyWizard AlreadyHaveKey(KeyActivationStatistics statistics) => new AlreadyHaveKeyWizardFactory(
            new GoldPack(new LicenseKeyStore(), _licenseServer), "Gold Pack", _navigator, new AlreadyHaveKeyTextProvidersFactory(), _licenseServer,
            Reactivation(), statistics, new NotifyDialogShowerConsole(new GoldPackInstalledTextProvider()), _analytics,
            new HostApplicationShortName("FVD")).CreateInstance();

        [Fact]
        public void ActivationWindowsOfEveryTypeShowEachMessageFilledIn()
        {
            AlreadyHaveKey(new KeyActivationStatistics()).Start();
            var texts = new AlreadyHaveKeyTextProvidersFactory();
            // The first window comes from the wizard; the other two are built directly with the
            // SuperSale and SuperSpeed text providers.
            var windows = new[] { (AlreadyHaveKeyViewModel)_navigator.Current,
                new AlreadyHaveKeyViewModel(texts.Create(AlreadyHaveKeyTextProviderType.SuperSale)),
                new AlreadyHaveKeyViewModel(texts.Create(AlreadyHaveKeyTextProviderType.SuperSpeed)) };
            // Six results: one valid, one invalid, one activated on this PC, and three valid ones
            // that each set a different other flag.
            var results = new[] { new KeyValidationResult(true, false, Key, false, false, false), new KeyValidationResult(false, false, Key, false, false, false),
                new KeyValidationResult(true, false, Key, false, false, false, isKeyActivatedOnThisPc: true),
                new KeyValidationResult(true, false, Key, false, true, false), new KeyValidationResult(true, false, Key, true, false, false),
                new KeyValidationResult(true, false, Key, false, false, true) };

            foreach (var window in windows)
            {
                var shown = new List<string> { window.Title, window.EnterKeyOrEmail, window.Text };
                window.Key = Key;
                foreach (var result in results)
                {
                    window.KeyValidationResult = result;
                    shown.Add(window.Text);
                }
                // No shown text may be empty or still contain a "%" placeholder, and all texts in
                // a window must differ, so each result gets its own message.
                Assert.All(shown, text => Assert.False(string.IsNullOrEmpty(text) || text.Contains("%"), text));
                Assert.Equal(shown.Count, shown.Distinct().Count());
            }
            windows[0].KeyValidationResult = results[0];
            // The success text is built from the pack name given to the factory.
            Assert.Equal("Gold Pack was installed successfully.", windows[0].Text);
        }

        [Fact]
        public void AlreadyHaveKeyWizardChecksTypedKeyAndReportsCancel()
        {
            // Kept so the test can check that cancelling records no activated key.
            var statistics = new KeyActivationStatistics();
            var wizard = AlreadyHaveKey(statistics);

            wizard.Start();
            var window = Assert.IsType<AlreadyHaveKeyViewModel>(_navigator.Current);
            Assert.True(ConsoleNavigator.SetProperty(window, "Key", Key));
            Assert.Equal(Key, window.KeyValidationResult.Key);
            // Accept stays disabled after this key is typed.
            Assert.False(window.AcceptCommand.CanExecute(null));

            Press("CloseCommand");
            // Closing sends one window-closed event carrying the host application's short name,
            // and closes the window.
            Assert.Equal("FVD", Assert.IsType<CommonActivationWindowClosedEvent>(Assert.Single(_analytics.Events)).ApplicationShortName);
            Assert.Empty(_navigator.OpenViewModels);
            Assert.Empty(statistics.ActivatedKeys);
        }
    }
}
