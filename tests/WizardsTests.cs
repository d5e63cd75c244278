/*
 * Drives each pack selling wizard end to end through the Composition host. A test gets a wizard
 * from its factory, or builds one by hand, then starts it and works whatever window the console
 * navigator shows now by pressing commands and setting properties by name. Each step is checked
 * against what the host records: events caught by EventRecorder, the last URL the browser opened,
 * payment session ids, activated keys and the wizard's State. The constructor runs before each
 * test and installs a fresh split testing service in the static SplitTests. The collection
 * attribute keeps these tests from running in parallel with others in that collection.
 */
using System;
using System.Linq;
using System.Threading;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.FVC.SplitTests.MegaPackEverywhere;
using Analytics.Events.KingLevel;
using Analytics.Events.ShoppingCartEvents;
using Common.Tools;
using Example;
using Microsoft.Win32;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Packs.ExitOfferWithStripe;
using Monetization.Packs.Gold;
using Monetization.Packs.StripeExitOfferWithStripe;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.Services.TextProviders.PackInstalled;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.ExitOffer;
using Monetization.Wizards.ExitOfferWithStripe;
using Monetization.Wizards.RemoveBranding;
using SplitTesting;
using SplitTesting.Tests;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The pack selling wizards as a host runs them: each created by its factory over the real
    /// classes and the stand-ins (see Composition), driven through the commands and properties of
    /// the windows the console navigator holds. Wizards and view models read SplitTests, which is
    /// static.
    /// </summary>
    [Collection("SplitTests")]
    public class WizardsTests
    {
        /// <summary>
        /// Each test that types this key asserts it is refused: the unsuccessful-case instructions
        /// appear and no activation is recorded.
        /// </summary>
        private const string Key = "ABCD-EFGH-1234";

        /// <summary>
        /// Handed to the host in the constructor, so events the wizards send land in All in send
        /// order. Tests use First, Last, Single and counts on it, so both order and number matter.
        /// </summary>
        private readonly EventRecorder _events = new EventRecorder();
        private readonly Composition _host;

        /// <summary>
        /// Records every event the hub hands on.
        /// </summary>
        private class EventRecorder : IAnalyticsSender
        {
            public System.Collections.Generic.List<IEvent> All { get; } = new System.Collections.Generic.List<IEvent>();

            /// <summary>
            /// Accepts every event and returns true, so sending through this recorder never reports
            /// a failure.
            /// </summary>
            public bool Send(IEvent e)
            {
                All.Add(e);
                return true;
            }
        }

        public WizardsTests()
        {
            // The host gets the recorder as its sender, so every event the hub forwards is visible
            // to the assertions.
            _host = new Composition("{}", _events);
            // MegaPackEverywhere is added for the Mega everywhere analytics; its Disabled group keeps
            // the Gold exit offer.
            var service = new SplitTestingService(new SettingsVariantStorage(),
                new RemoteExperimentsServer("[{\"Name\":\"MegaPackEverywhere\",\"ForcedVariantName\":\"Disabled\"}]"), new Common.Tools.Random());
            // The split test must be added before Initialize. Initialize must run before the
            // service is handed to SplitTests.
            service.AddSplitTest<MegaPackEverywhereSplitTest>();
            service.Initialize();
            // SplitTests is static and outlives each test instance, so it is cleared before this
            // test's service is installed.
            SplitTests.Clear();
            SplitTests.InitWith(service);
        }

        /// <summary>
        /// Read afresh on every use, so after a command moves to another page the helpers act on
        /// the new window.
        /// </summary>
        private object Window => _host.Navigator.Current;

        /// <summary>
        /// Finds the command by property name on the current window and runs it with a null
        /// parameter.
        /// </summary>
        private void Press(string command) => ConsoleNavigator.FindCommand(Window, command).Execute(null);

        /// <summary>
        /// The set is asserted to succeed, so a window without a settable Key property fails the
        /// test at the point of typing.
        /// </summary>
        private void Type(string key) => Assert.True(ConsoleNavigator.SetProperty(Window, "Key", key));

        /// <summary>
        /// The key page of the container window shown now (pack or exit offer container).
        /// </summary>
        private IEnterKeyViewModel EnterKey => (IEnterKeyViewModel)Window.GetType().GetProperty("EnterKeyViewModel").GetValue(Window);

        /// <summary>
        /// Each family's wizard as its factory makes it, started with its Start and its Completed
        /// counted.
        /// </summary>
        private Action Create(string family, Action completed)
        {
            // Each case hooks the Completed counter before returning Start, so the handler is in
            // place before the wizard can complete. RemoveBranding's Completed passes a source
            // argument, which its lambda drops.
            switch (family)
            {
                case "Gold":
                    var gold = _host.Gold().CreateInstance(GoldPackPurchaseFormSource.FromMenu);
                    gold.Completed += completed;
                    return gold.Start;
                case "Subtitles":
                    var subtitles = _host.Subtitles().CreateInstance(SubtitlesPackPurchaseFormSource.FromMenu);
                    subtitles.Completed += completed;
                    return subtitles.Start;
                case "RemoveBranding":
                    var removeBranding = _host.RemoveBranding().CreateInstance(RemoveBrandingPackPurchaseFormSource.FromMenu);
                    removeBranding.Completed += source => completed();
                    return removeBranding.Start;
                case "SuperSpeed":
                    var superSpeed = _host.SuperSpeed().CreateInstance();
                    superSpeed.Completed += completed;
                    return superSpeed.Start;
                case "Web":
                    var web = _host.Web().CreateInstance();
                    web.Completed += completed;
                    return web.Start;
                case "Mp3":
                    var mp3 = _host.Mp3().CreateInstance();
                    mp3.Completed += completed;
                    return mp3.Start;
                case "Mega":
                    var mega = _host.Mega().CreateInstance(MegaPackPurchaseFormSource.FromMenu);
                    mega.Completed += completed;
                    return mega.Start;
                // Any name not matched above, MegaEverywhere in the test data, builds the Mega
                // everywhere wizard.
                default:
                    var megaEverywhere = _host.MegaEverywhere().CreateInstance(MegaPackPurchaseFormSource.FromMenu);
                    megaEverywhere.Completed += completed;
                    return megaEverywhere.Start;
            }
        }

        /// <summary>
        /// For each family, with the discount offer off, the wizard goes through the same steps.
        /// Start records the family's show event and opens no URL. PayPal opens a checkout link for
        /// the family's product, records one payment session and the family's click event, and
        /// shows the key page. The typed key is refused, and only Close completes the wizard.
        /// </summary>
        [Theory]
        [InlineData("Gold", typeof(GoldPackShowWizardFromMenuEvent), typeof(GoldPackPayPalUnlimitedClickEvent), "dravotovideoconvertergoldpackunlimited")]
        [InlineData("Subtitles", typeof(SubtitlesPackShowWizardFromMenuEvent), typeof(ClickPaymentButtonEvent), "dravotovideoconvertersubtitlepackunlimited")]
        [InlineData("RemoveBranding", typeof(RemoveBrandingPackShowWizardFromMenuEvent), typeof(RemoveBrandingPaymentSystemClickEvent), "dravotogoldpackunlimiteda")]
        [InlineData("SuperSpeed", typeof(ShowPackOfferEvent), typeof(ClickPaymentButtonEvent), "superspeedpackunlimited")]
        [InlineData("Web", typeof(WebPackShowOfferEvent), typeof(WebPackPayPalClickEvent), "dravotovideoconverterwebpackunlimited")]
        [InlineData("Mp3", typeof(ShowPackOfferEvent), typeof(ClickPaymentButtonEvent), "videotomp3forever")]
        [InlineData("Mega", typeof(MegaPackShowWizardFromMenuEvent), typeof(MegaPackPayPalUnlimitedClickEvent), "dravotovideoconvertermegapackunlimited")]
        [InlineData("MegaEverywhere", typeof(ShowOfferEvent), typeof(PaySelectedEvent), "dravoto-mega-pack-lifetime")]
        public void WizardShowsItsOfferPaysByPayPalRefusesTheKeyAndCompletesOnClose(string family, Type showEvent, Type payPalEvent, string product)
        {
            // Off, so Close completes the wizard at once instead of moving to the discount offer
            // covered by the next test.
            _host.ShowDiscountOffer = false;
            var completed = 0;
            var start = Create(family, () => completed++);

            start();
            Assert.Contains(_events.All, e => e.GetType() == showEvent);
            // No URL exists before the payment click, so the one checked below can only come from
            // PayPalCommand.
            Assert.Null(_host.Browser.LastUrl);
            Press("PayPalCommand");

            Assert.StartsWith("https://www.paypal.com/cgi-bin/webscr?", _host.Browser.LastUrl.AbsoluteUri);
            // The trailing & pins product as the whole item_name value; a longer name that merely
            // starts with it would not match.
            Assert.Contains("item_name=" + product + "&", _host.Browser.LastUrl.AbsoluteUri);
            Assert.Single(_host.PaymentAnalytics.SessionIds);
            Assert.Contains(_events.All, e => e.GetType() == payPalEvent);
            var enterKey = EnterKey;
            // The key page inside the container becomes visible only after the payment click.
            Assert.True(((IViewModelWithVisibility)enterKey).IsVisible);
            Type(Key);
            // A refused key replaces the page text with the unsuccessful-case instructions and
            // leaves Accept disabled.
            Assert.Equal(_host.KeyTexts.UnsuccessfulCaseHandlingInstructionsText, enterKey.Text);
            Assert.False(ConsoleNavigator.FindCommand(Window, "AcceptCommand").CanExecute(null));
            // Typing a key, even a refused one, does not finish the wizard.
            Assert.Equal(0, completed);

            Press("CloseCommand");
            Assert.Equal(1, completed);
            Assert.Empty(_host.KeyActivations.ActivatedKeys);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ClosingTheOfferShowsTheDiscountOfferOnlyWhenTheDisplayConditionApplies(bool applies)
        {
            // Sets whether the host's display condition for the discount offer holds when the main
            // offer is closed.
            _host.ShowDiscountOffer = applies;
            var wizard = _host.Gold().CreateInstance(GoldPackPurchaseFormSource.FromMenu);
            var completed = 0;
            wizard.Completed += () => completed++;
            wizard.Start();
            // Starting from the menu adds this payment parameter. On the declined path it must be
            // gone once the wizard completes.
            Assert.True(_host.PaymentParameters.IsExistsAdditionalParameter("fvc_gold_pack_from"));

            Press("CloseCommand");

            // The discount form's show event appears exactly when the condition holds.
            Assert.Equal(applies, _events.All.OfType<GiraffeGoldPackShowFormEvent>().Any());
            if (!applies)
            {
                Assert.Equal(1, completed);
                Assert.False(_host.PaymentParameters.IsExistsAdditionalParameter("fvc_gold_pack_from"));
                return;
            }

            // Instead of completing, the wizard moved to the discount offer. Its PayPal link
            // carries the lower amount 14.95, and paying moves it to the key page for the
            // discount.
            Assert.Equal(GoldPackSellingState.DiscountOffer, wizard.State);
            Press("PayPalCommand");
            Assert.Contains("&amount=14.95", _host.Browser.LastUrl.AbsoluteUri);
            Assert.Single(_events.All.OfType<GiraffeGoldPackPayPalClickEvent>());
            Assert.Equal(GoldPackSellingState.EnterKeyFromDiscount, wizard.State);
            Press("CloseCommand");
            Assert.Equal(1, completed);
            // Shutdown is called before Collect.Hits is read. The hits for this tracking id, as
            // action and label joined by a space, must be exactly these three in this order: the
            // form shown, the discount form shown and its PayPal click.
            _host.Analytics.HandleApplicationShutdown();
            Assert.Equal(new[] { "show_gold_purchase_form 2_prices_help", "sale_gold show_gold_purchase_form_85%", "sale_gold paypal_85%" },
                _host.Collect.Hits.Where(h => h["tid"] == "UA-00000000-10").Select(h => h["ea"] + " " + h["el"]));
        }

        [Fact]
        public void DeclinedCardKeepsTheCartOpenAndClosingTheCartAsksForTheKey()
        {
            var wizard = _host.Gold().CreateInstance(GoldPackPurchaseFormSource.FromMenu);
            wizard.Start();
            // Paying by card replaces the offer with the card cart, which becomes the current
            // window and records one cart show event.
            Press("PayWithCardCommand");
            var cart = Assert.IsType<StripeShoppingCartViewModel>(Window);
            Assert.Single(_events.All.OfType<StripeShoppingCartShowEvent>());

            // These sets are not asserted. Year is next year, so the expiry date is never in the
            // past and cannot be why the payment fails.
            ConsoleNavigator.SetProperty(cart, "CardNumber", "4242 4242 4242 4242");
            ConsoleNavigator.SetProperty(cart, "Month", "12");
            ConsoleNavigator.SetProperty(cart, "Year", (DateTime.UtcNow.Year + 1).ToString());
            ConsoleNavigator.SetProperty(cart, "CVC", "123");
            ConsoleNavigator.SetProperty(cart, "Email", "buyer@example.com");
            Press("PayWithStripeSyncCommand");

            // A decline keeps the cart open in Fail with the card service's message, counts one
            // pay click, and leaves the wizard in StripeShoppingCart.
            Assert.Equal(StripeShoppingCartState.Fail, cart.State);
            Assert.Equal("Your card was declined.", cart.StripeErrorMessage);
            Assert.Single(_events.All.OfType<PayButtonClick>());
            Assert.Equal(GoldPackSellingState.StripeShoppingCart, wizard.State);
            // Closing the cart after a decline removes it from the navigator and moves the wizard
            // to EnterKey with the key page visible.
            Press("CloseCommand");
            Assert.DoesNotContain(cart, _host.Navigator.OpenViewModels);
            Assert.Equal(GoldPackSellingState.EnterKey, wizard.State);
            Assert.True(((IViewModelWithVisibility)EnterKey).IsVisible);
        }

        [Fact]
        public void RemoveBrandingOfferIsShownAgainAfterTheUserClosesItAndOnlyOncePerComputer()
        {
            // A new registry subkey under the current user for each run, so show state from
            // earlier runs cannot leak in. The finally block deletes it, and false keeps a missing
            // key from throwing.
            var keyPath = @"Software\WizardsTests\" + Guid.NewGuid().ToString("N");
            _host.ShowDiscountOffer = false;
            var factory = _host.RemoveBranding();
            // Counts shows: showOffer releases once per start, and each Wait that succeeds
            // consumes one release.
            var shown = new SemaphoreSlim(0);
            // Declared before the lambda because the lambda and RbShowLogic refer to each other.
            // The lambda reads showLogic only when it runs, after it has been assigned.
            IRbShowLogic showLogic = null;
            Action showOffer = () =>
            {
                var wizard = factory.CreateInstance(RemoveBrandingPackPurchaseFormSource.FromMenu);
                // Started and Closed feed the show logic, which decides whether to show the offer
                // again.
                wizard.Started += showLogic.UserOpenOffer;
                wizard.Completed += source => showLogic.UserClosedOffer();
                wizard.Start();
                shown.Release();
            };
            try
            {
                showLogic = new RbShowLogic(showOffer, new RbShowLogicStateProvider(new Regedit(keyPath)));
                // The first show is made directly. Closing it is what lets the show logic show the
                // offer a second time.
                showOffer();
                Press("CloseCommand");

                // The first release is there at once. The second must arrive within 20 seconds
                // from the show logic reacting to the close, giving two purchase form events.
                Assert.True(shown.Wait(0));
                Assert.True(shown.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal(2, _events.All.OfType<RemoveBrandingPackShowPurchaseFormEvent>().Count());
                showLogic.CountDownFinished();

                // After the countdown finishes, a new show logic over the same registry key does
                // not show the offer after a close. So the decision is read back from the
                // registry, and 8 seconds pass with no show.
                new RbShowLogic(showOffer, new RbShowLogicStateProvider(new Regedit(keyPath))).UserClosedOffer();
                Assert.False(shown.Wait(TimeSpan.FromSeconds(8)));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(keyPath, false);
            }
        }

        [Fact]
        public void ExitOfferReportsDeclinedWhenClosedAndAcceptedWhenPaid()
        {
            // Two wizards from one factory: the first is closed and declines, the second is paid
            // by card and accepts.
            var factory = _host.FvdExitOffer();
            var declined = factory.CreateInstance();
            var declines = 0;
            declined.OfferDeclined += () => declines++;
            declined.Start();
            // The recorder starts empty, so the first event is this wizard's opened event.
            Assert.IsType<ExitOfferOpened>(_events.All.First());
            Press("CloseCommand");
            Assert.Equal(1, declines);
            Assert.IsType<ExitOfferClosed>(_events.All.Last());
            // Declining opens no store page.
            Assert.Null(_host.Browser.LastUrl);

            var accepted = factory.CreateInstance();
            var accepts = 0;
            accepted.OfferAccepted += () => accepts++;
            accepted.Start();
            // Accepted is raised as soon as the card button opens the store, before any key is
            // typed. The wizard then waits in EnterKey, read below through its concrete type.
            Press("PayWithCardCommand");

            Assert.Equal(1, accepts);
            Assert.StartsWith("https://obsania.onfastspring.com/dravotovideodownloaderpremiumpackunlimited?", _host.Browser.LastUrl.AbsoluteUri);
            Assert.Single(_events.All.OfType<ExitOfferFastSpringUnlimitedClickEvent>());
            Assert.Equal(ExitOfferSellingState.EnterKey, ((FvdPackThroughExitOfferSellingWizard)accepted).State);
            Type(Key);
            Assert.Equal(_host.KeyTexts.UnsuccessfulCaseHandlingInstructionsText, EnterKey.Text);
        }

        /// <summary>
        /// The factory's ExitOfferTextProvider needs WPF, so the wizard gets the King level view
        /// models here; the state machine, UI service and cart are the factory's.
        /// </summary>
        [Fact]
        public void StripeExitOfferOpensTheCardCartAndItsPayPalTabPaysByPayPal()
        {
            // The offer comes from the host with the exit offer's unlimited prices. It is the only
            // offer handed to the view models factory.
            var offer = _host.Offers.GetPackThroughExitOffer(_host.UnlimitedPrices("ExitOffer"));
            var wizard = new FvcPackThroughExitOfferSellingWizard(new GoldPack(new LicenseKeyStore(), _host.LicenseServer), _host.Analytics,
                _host.LicenseServer, new StripeExitOfferSaleStateMachine(_host.Executor),
                new ExitOfferSaleUiService(new KingLevelExitOfferSaleViewModelsFactory(_host.KeyTexts, new KingLevelFormsTextProvider(), new[] { offer }),
                    _host.Navigator, new NotifyDialogShowerConsole(new GoldPackInstalledTextProvider())),
                _host.KeyActivations, _host.PayPal(), _host.Reactivation(), new ExitOfferEventsFactory(Common.App.App.Fvc), "FVC",
                _host.PaymentAnalytics, _host.StripeCarts());
            // Start shows the offer, and the card button then opens the card cart as the current
            // window.
            wizard.Start();
            Press("PayWithCardCommand");
            var cart = Assert.IsType<StripeShoppingCartViewModel>(Window);

            // Checking the PayPal option inside the card cart moves the wizard to OpenPayPalTab
            // before anything is paid.
            Assert.True(ConsoleNavigator.SetProperty(cart, "PayPalPaymentOptionButtonChecked", "true"));
            Assert.Equal(StripeExitOfferSellingState.OpenPayPalTab, wizard.State);
            Press("PayWithPayPalCommand");

            Assert.Contains("item_name=dravoto-gold-pack-exit-offer&", _host.Browser.LastUrl.AbsoluteUri);
            // EndsWith pins discount_amount as the last parameter, with the value 10.
            Assert.EndsWith("&discount_amount=10", _host.Browser.LastUrl.AbsoluteUri);
            // Paying from the tab closes the cart and leaves the wizard waiting in EnterKey.
            Assert.DoesNotContain(cart, _host.Navigator.OpenViewModels);
            Assert.Equal(StripeExitOfferSellingState.EnterKey, wizard.State);
            // Two payment clicks in order: the card button on the offer first, then PayPal from
            // the cart's tab. One PayPal opened event is also recorded.
            Assert.Equal(new[] { "Stripe", "PP" }, _events.All.OfType<ClickPaymentButtonEvent>().Select(e => e.PaymentSystem));
            Assert.Single(_events.All.OfType<PayPalOpened>());
        }

        /// <summary>
        /// The factory's TrialExitOfferTextProvider needs WPF, so the wizard gets the King level
        /// view models over the factory's fixed trial offer.
        /// </summary>
        [Fact]
        public void TrialExitOfferIgnoresPayPalAndSellsTheTrialByCard()
        {
            // The fixed trial offer. Its 4.95 is the price the card link carries below as
            // price=4.95.
            var offer = new Offer(4.95, Products.MKVirtualizer, PackType.MegaMKVirtualizer, OfferType.Trial, Currency.USD);
            var wizard = new TrialAfterExitOfferSellingWizard(new MegaPack(new LicenseKeyStore(), _host.LicenseServer), _host.Analytics,
                _host.LicenseServer, new ExitOfferSaleStateMachine(_host.Executor),
                new ExitOfferSaleUiService(new KingLevelExitOfferSaleViewModelsFactory(_host.KeyTexts, new KingLevelFormsTextProvider(), new[] { offer }),
                    _host.Navigator, new NotifyDialogShowerConsole(new MegaPackInstalledTextProvider())),
                _host.KeyActivations, _host.FastSpring(), _host.InAppFastSpring(), new AlwaysNotCompatibleCompatibilityChecker(), _host.Reactivation());
            var accepts = 0;
            var declines = 0;
            wizard.OfferAccepted += () => accepts++;
            wizard.OfferDeclined += () => declines++;
            wizard.Start();

            // The PayPal command opens nothing for this wizard, so the URL is still unset.
            Press("PayPalCommand");
            Assert.Null(_host.Browser.LastUrl);
            Press("PayWithCardCommand");

            // The card button accepts the offer and opens the one-week trial link at the offer's
            // price, leaving the wizard in EnterKey.
            Assert.Equal(1, accepts);
            Assert.StartsWith("https://obsania.onfastspring.com/dravoto-trial-version-1-week?price=4.95&", _host.Browser.LastUrl.AbsoluteUri);
            Assert.Equal(ExitOfferSellingState.EnterKey, wizard.State);
            // Closing the key page counts as declining, even after the card link was opened.
            Press("CloseCommand");
            Assert.Equal(1, declines);
            // No event passes through the hub during the whole flow.
            Assert.Empty(_events.All);
        }

        [Fact]
        public void OneClickCheckoutOpensTheStoreAtOnceThenWaitsForTheKey()
        {
            // The one-click instance opens the store link during Start, with no offer page in
            // between, and does not use the in-app browser.
            var wizard = _host.SuperSpeed().CreateOneClickToCheckoutInstance();
            var completed = 0;
            wizard.Completed += () => completed++;

            wizard.Start();

            Assert.StartsWith("https://obsania.onfastspring.com/dravoto-super-speed-pack-1-week-sub-promotion?price=0.95&", _host.Browser.LastUrl.AbsoluteUri);
            Assert.Null(_host.InAppBrowser.LastLink);
            // Only an already-have-key window follows, with its close cross shown, and it refuses
            // the typed key as the other key pages do.
            var window = Assert.IsType<AlreadyHaveKeyViewModel>(Window);
            Type(Key);
            Assert.Equal(_host.KeyTexts.UnsuccessfulCaseHandlingInstructionsText, window.Text);
            Assert.True(window.IsCrossVisible);
            Assert.False(window.AcceptCommand.CanExecute(null));
            // Close completes the wizard once, removes the window and leaves no activated key.
            Press("CloseCommand");
            Assert.Equal(1, completed);
            Assert.DoesNotContain(window, _host.Navigator.OpenViewModels);
            Assert.Empty(_host.KeyActivations.ActivatedKeys);
        }

        [Fact]
        public void SuperSaleStartsWithTheCardCartAndItsPayPalTabLeadsToTheKey()
        {
            // The super sale skips the offer page: Start shows the card cart first.
            var wizard = _host.FvcSuperSale().CreateInstance();
            var completed = 0;
            wizard.Completed += () => completed++;

            wizard.Start();
            var cart = Assert.IsType<StripeShoppingCartViewModel>(Window);
            Assert.True(ConsoleNavigator.SetProperty(cart, "PayPalPaymentOptionButtonChecked", "true"));
            // Paying from the cart's PayPal tab opens the super sale link, closes the cart and
            // leaves the container's key page as the current window.
            Press("PayWithPayPalCommand");

            Assert.Contains("item_name=dravotosupersale&", _host.Browser.LastUrl.AbsoluteUri);
            Assert.DoesNotContain(cart, _host.Navigator.OpenViewModels);
            Type(Key);
            Assert.Equal(_host.KeyTexts.UnsuccessfulCaseHandlingInstructionsText, EnterKey.Text);
            // Only Close completes the wizard, once, after the refused key.
            Press("CloseCommand");
            Assert.Equal(1, completed);
        }
    }
}
