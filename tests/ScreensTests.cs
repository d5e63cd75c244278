/*
 * Drives the sale screens' view models without a UI: the pack offer and key panes, the exit offer
 * screens, the already-have-key window and the Stripe cart. Screens open and close through
 * ConsoleNavigator, whose OpenViewModels the tests inspect. User actions reach Wizard, which
 * records each call as a short string, so a whole interaction is checked with one list. xUnit
 * creates a new instance for each test, so the navigator, wizard and key texts start fresh; only
 * the static split testing state needs the reset done in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Analytics;
using Analytics.Events.FVC;
using Common.Services;
using Common.Tools;
using Monetization.Payments;
using Monetization.Payments.Stripe;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.KingLevel;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackInstalled;
using Monetization.Services.TextProviders.Stripe;
using Monetization.ViewModels;
using SplitTesting;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The view models read SplitTests, which is static; tests that set it share this collection.
    /// </summary>
    [Collection("SplitTests")]
    public class ScreensTests
    {
        private const string ThankYou = "Thank you, the key is valid.";

        /// <summary>
        /// The order matters because Wizard records offers by their index here: 0 is the weekly
        /// subscription and 2 the unlimited offer. An offer not in this array is recorded as -1.
        /// </summary>
        private static readonly IOffer[] Offers =
        {
            new SubscriptionOffer(4.95, Products.GoldPackOneMonthSubscription, PackType.Gold, OfferType.SubscriptionWeek, subscriptionPrice: 4.95),
            new SubscriptionOffer(9.95, Products.GoldPackOneMonthPreselected, PackType.Gold, OfferType.SubscriptionMonth, subscriptionPrice: 9.95),
            new Offer(29.95, Products.GoldPackUnlimited, PackType.Gold, OfferType.Unlimited)
        };

        /// <summary>
        /// The wizard's side: records every call the screens make, with its argument.
        /// </summary>
        private sealed class Wizard : IOfferResultHandler, IEnterKeyResultHandler, IStripeShoppingCartHandler, IAlreadyHaveKeyResultHandler
        {
            public readonly List<string> Calls = new List<string>();

            public void HandleClose() => Calls.Add("Close");
            public void HandleAlreadyHaveKey() => Calls.Add("AlreadyHaveKey");
            public void HandlePayWithPayPal(IOffer offer) => Calls.Add("PayPal " + Array.IndexOf(Offers, offer));
            public void HandlePayWithCard(IOffer offer) => Calls.Add("Card " + Array.IndexOf(Offers, offer));
            public void HandleKeyChanged(string key) => Calls.Add("KeyChanged " + key);
            public void HandleEnteredKeyAccept(string key) => Calls.Add("Accept " + key);
            public void HandleGetKeyLink() => Calls.Add("GetKey");
            /// <summary>
            /// HandleReactivateKeyLink and HandleReactivateKey record the same text, so a call list
            /// cannot tell them apart.
            /// </summary>
            public void HandleReactivateKeyLink(string key) => Calls.Add("Reactivate " + key);
            public void HandleGetFreeKeyLink(string key) => Calls.Add("GetFreeKey " + key);
            public void HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo) => Calls.Add("Pay");
            public void HandlePayWithPayPalButtonClicked(IOffer offer) => Calls.Add("CartPayPal " + Array.IndexOf(Offers, offer));
            public void HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo) => Calls.Add("Paid");
            public void HandlePaymentProcessFail() => Calls.Add("PayFailed");
            public void HandleCardPreCheckFail() => Calls.Add("PreCheckFailed");
            public void HandlePayPalTabOpened(IPaymentInfo paymentInfo) => Calls.Add("PayPalTab");
            public void HandlePayPalTabClosed() => Calls.Add("PayPalTabClosed");
            public void HandleCancel() => Calls.Add("Cancel");
            public void HandleReactivateKey(string key) => Calls.Add("Reactivate " + key);
        }

        private readonly ConsoleNavigator _navigator = new ConsoleNavigator();
        private readonly Wizard _wizard = new Wizard();
        private readonly KeyValidationTextProvider _keyTexts = new KeyValidationTextProvider(ThankYou);

        /// <summary>
        /// SplitTests is static. Clear drops whatever an earlier test installed, and the service is
        /// initialized with an empty experiment list before InitWith, so every view model sees no
        /// experiments.
        /// </summary>
        public ScreensTests()
        {
            var service = new SplitTestingService(new SettingsVariantStorage(), new RemoteExperimentsServer("[]"), new Common.Tools.Random());
            service.Initialize();
            SplitTests.Clear();
            SplitTests.InitWith(service);
        }

        /// <summary>
        /// The gold pack screens as GoldPackSellingWizardFactory builds them.
        /// </summary>
        private PackSaleUiService GoldPackScreens()
        {
            var forms = new GoldPackFormsTextProvider();
            var discount = new DiscountOfferViewModelFactory(new Offer(14.95, Products.GoldPackSale, PackType.Gold, OfferType.Unlimited),
                new GiraffeOfferTextProvider("Gold Pack", 50, 14.95, "$"), forms);
            // The third argument is left null, and the remove-logo-and-speed-up experiment flag is
            // on, as in the gold pack wizard.
            var ui = new PackSaleUiService(new PackViewModelsFactory(_keyTexts, forms, new GoldPackFeaturesTextProvider(),
                new DefaultOfferDesignProvider(), discount, Offers, isRemoveLogoAndSpeedUpExperimentUsed: true), _navigator, null);
            // InitializeViewModels may run only once per service; a second call throws, as
            // PackSaleScreensNeedOneInitialization checks. The wizard serves as both result
            // handlers.
            ui.InitializeViewModels(_wizard, _wizard);
            return ui;
        }

        private StripeShoppingCartViewModel ShowCart(PackSaleUiService ui, IStripePaymentsClient stripe, IOffer offer, RecordingAnalytics analytics)
        {
            // A new factory for each cart lets every test choose its own payments client. The
            // factory returns an interface, hence the cast at the end.
            var factory = new StripeShoppingCartViewModelFactory(_navigator, new StripeCheckoutTextProviderFactory(), new StripePayments(stripe),
                new StripeLegalDocumentsOpener(new UrlOpenerConsole()), analytics, new HostEmailValidator());
            var cart = factory.CreateViewModel(new PaymentInfo(Guid.NewGuid(), offer));
            ui.ShowStripeShoppingCart(cart, _wizard);
            return (StripeShoppingCartViewModel)cart;
        }

        /// <summary>
        /// Presses pay as the view does and completes when the cart reports the failure.
        /// </summary>
        private static Task PayAndFail(StripeShoppingCartViewModel cart)
        {
            // RunContinuationsAsynchronously keeps the awaiting test from resuming inside the
            // cart's event call, and TrySetResult ignores any later failure. The handler is
            // attached before Execute so a failure raised during the call is not missed; only a
            // failure completes the task.
            var outcome = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            cart.PaymentProcessFail += () => outcome.TrySetResult(false);
            cart.PayWithStripeCommand.Execute(null);
            return outcome.Task;
        }

        private static void FillCard(StripeShoppingCartViewModel cart, string number)
        {
            cart.CardNumber = number;
            cart.Month = "12";
            // Two years ahead keeps the expiry date valid in any year, and the spaces around the
            // e-mail address test that it is trimmed.
            cart.Year = (DateTime.UtcNow.Year + 2).ToString();
            cart.CVC = "123";
            cart.Email = " buyer@example.com ";
        }

        [Fact]
        public void OfferPaneShowsTheThreeOffersAndHandsTheChosenOfferToPayPalOrCard()
        {
            var ui = GoldPackScreens();
            ui.ShowOffer();
            // A second ShowOffer must not open a second container.
            ui.ShowOffer();

            var container = Assert.IsAssignableFrom<IPackStateViewModel>(Assert.Single(_navigator.OpenViewModels));
            var pane = (OfferViewModel)container.OfferViewModel;
            Assert.True(pane.IsVisible);
            Assert.False(container.DiscountOfferViewModel.IsVisible || container.EnterKeyViewModel.IsVisible);
            Assert.Equal(Offers, pane.Offers);
            Assert.Equal(OfferPricesViewType.Up, pane.OfferPricesViewType);
            // The unlimited offer is preselected, so the PayPal command below reports offer index
            // 2.
            Assert.Equal(OfferType.Unlimited, pane.SelectedOfferType);
            var screen = ConsoleNavigator.Describe(container);
            Assert.Contains("Title: " + new GoldPackFormsTextProvider().PurchaseHeader, screen);
            Assert.Contains("Price=29.95", screen);

            ConsoleNavigator.FindCommand(container, "PayPalCommand").Execute(null);
            // The pane stays busy after PayPal starts, and only closing the container clears it.
            Assert.True(pane.IsBusy);
            // The offer type is changed by property name, as the view binds it, so the card
            // payment reports index 0.
            Assert.True(ConsoleNavigator.SetProperty(container, "SelectedOfferType", "SubscriptionWeek"));
            pane.PayWithCardCommand.Execute(null);
            container.CloseCommand.Execute(null);

            Assert.False(pane.IsBusy);
            Assert.Equal(new[] { "PayPal 2", "Card 0", "Close" }, _wizard.Calls);
        }

        [Fact]
        public void KeyPaneTextLinksAndAcceptFollowTheValidationResult()
        {
            var ui = GoldPackScreens();
            ui.ShowEnterKey();
            var pane = ui.ContainerViewModel.EnterKeyViewModel;
            Assert.Equal(_keyTexts.KeyInstructionsText, pane.Text);

            pane.Key = "AB CD";
            // Setting Key to "AB CD" reaches the wizard once, as KeyChanged ABCD without the
            // space. This result is an illegal key, so the pane shows the illegal text and the
            // cross, disables Enter and hides the free-key link.
            ui.ApplyKeyValidationResult(new KeyValidationResult(false, false, "ABCD", true, false, false));
            Assert.Equal(_keyTexts.IllegalKeyText, pane.Text);
            Assert.True(pane.IsCrossVisible);
            Assert.False(pane.EnterKeyCommand.CanExecute(null));
            Assert.False(((EnterKeyViewModel)pane).GetFreeKeyVisibility);

            // With canReactivate set, the reactivation link appears, and its command hands the key
            // to the wizard.
            ui.ApplyKeyValidationResult(new KeyValidationResult(true, false, "ABCD", false, true, false, canReactivate: true));
            Assert.Equal(_keyTexts.HasAlreadyBeenActivatedText, pane.Text);
            Assert.True(((EnterKeyViewModel)pane).IsReactivationLinkLinkVisible);
            pane.ReactivateKeyCommand.Execute(null);

            ui.ApplyKeyValidationResult(new KeyValidationResult(true, false, "ABCD", false, false, false));
            // A valid key shows the thank-you text and the checkmark, and Enter then reports the
            // key as accepted.
            Assert.Equal(ThankYou, pane.Text);
            Assert.True(pane.IsCheckmarkVisible);
            pane.EnterKeyCommand.Execute(null);

            Assert.Equal(new[] { "KeyChanged ABCD", "Reactivate ABCD", "Accept ABCD" }, _wizard.Calls);
        }

        [Fact]
        public void InstalledKeyIsShownReadOnlyOnTheExitOfferScreenToo()
        {
            var ui = new ExitOfferSaleUiService(new KingLevelExitOfferSaleViewModelsFactory(_keyTexts, new KingLevelFormsTextProvider(), Offers), _navigator, null);
            ui.InitializeViewModels(_wizard, _wizard);

            // The container opens on the key pane with the installed key in a disabled field and
            // the checkmark shown.
            ui.ShowEnterKeyInstalled("ABCD-1234");

            var pane = ui.ContainerViewModel.EnterKeyViewModel;
            Assert.Same(ui.ContainerViewModel, Assert.Single(_navigator.OpenViewModels));
            Assert.True(pane.IsVisible && pane.IsEnterKeyFieldDisabled && pane.IsCheckmarkVisible);
            Assert.Equal("ABCD-1234", pane.Key);
            Assert.Equal(ThankYou, pane.Text);
            ((EnterKeyViewModel)pane).AcceptCommand.Execute(null);
            // Accepting an installed key only closes the window; nothing reaches the wizard.
            Assert.Empty(_navigator.OpenViewModels);
            Assert.Empty(_wizard.Calls);
        }

        [Fact]
        public void ExitOfferClosedByItsOwnButtonOpensAgainOnTheNextShow()
        {
            var ui = new ExitOfferSaleUiService(new ExitOfferViewModelsFactory(_keyTexts, new ExitOfferTexts(), Offers, false), _navigator, null);
            ui.InitializeViewModels(_wizard, _wizard);
            ui.ShowOffer();

            ((ExitOfferViewModel)ui.ContainerViewModel.OfferViewModel).CloseCommand.Execute(null);
            // The exit offer's own close button removes the container from the navigator, so the
            // next show must open it again.
            Assert.Empty(_navigator.OpenViewModels);

            ui.ShowEnterKey();
            Assert.Same(ui.ContainerViewModel, Assert.Single(_navigator.OpenViewModels));
        }

        /// <summary>
        /// The exit offer's own text provider reads WPF's Application, which Mono lacks.
        /// </summary>
        private sealed class ExitOfferTexts : IExitOfferTextProvider
        {
            /// <summary>
            /// Only PurchaseHeader has a value; the other texts stay null.
            /// </summary>
            public string PurchaseHeader => "Exit offer";
            public string OfferHeader { get; }
            public string OfferSubheaderPart1 { get; }
            public string OfferSubheaderPart2 { get; }
            public string OfferSubheaderPart3 { get; }
            public List<string> OfferFeatures { get; }
            public string OfferFooterHeader { get; }
            public string PayPalButtonText { get; }
            public string PayWithCardButtonText { get; }
        }

        [Fact]
        public void AlreadyHaveKeyWindowReportsTypingAcceptAndCancel()
        {
            // PackName fills the %PackName% placeholder in the accepted-key text.
            var texts = new AlreadyHaveKeyTextProvider("Enter key", "Type your key", "%PackName% is yours", "Illegal key", "Activated elsewhere",
                "Already installed here", "Try again", "Key or e-mail", "Expired") { PackName = "Super Speed Pack" };
            var ui = new AlreadyHaveKeyUiService(_navigator);
            // Showing the window before InitializeViewModel throws.
            Assert.Throws<InvalidOperationException>(() => ui.ShowEnterKey());
            ui.InitializeViewModel(texts, _wizard);
            ui.ShowEnterKey();
            var window = ui.AlreadyHaveKeyViewModel;
            Assert.Same(window, _navigator.Current);

            window.Key = "AB CD";
            // A key already activated on this PC shows the installed text and keeps Accept
            // disabled.
            ui.ApplyKeyValidationResult(new KeyValidationResult(true, false, "ABCD", false, false, false, isKeyActivatedOnThisPc: true));
            Assert.Equal("Already installed here", window.Text);
            Assert.False(window.AcceptCommand.CanExecute(null));
            // Closing before a key has been accepted reports Cancel.
            window.CloseCommand.Execute(null);

            ui.ApplyKeyValidationResult(new KeyValidationResult(true, false, "ABCD", false, false, false));
            Assert.Equal("Super Speed Pack is yours", window.Text);
            window.AcceptCommand.Execute(null);
            // After the key is accepted, closing reports nothing more, and CloseEnterKey leaves
            // the navigator empty.
            window.CloseCommand.Execute(null);
            ui.CloseEnterKey();

            Assert.Empty(_navigator.OpenViewModels);
            Assert.Equal(new[] { "KeyChanged ABCD", "Cancel", "Accept ABCD" }, _wizard.Calls);
        }

        [Fact]
        public void CardFormFlagsEmptyFieldsAndABadEmailBeforeAnyPayment()
        {
            var ui = GoldPackScreens();
            var cart = ShowCart(ui, new StripeBillingServer(), Offers[2], new RecordingAnalytics());
            cart.CardNumber = "4242 4242 4242 4242";
            cart.Email = "buyer@example";

            // Month, year and CVC are empty and the e-mail has no domain suffix, so the pre-check
            // fails. The cart stays in Enter, and the wizard gets Pay and then PreCheckFailed.
            cart.PayWithStripeCommand.Execute(null);

            Assert.Equal(StripeShoppingCartState.Enter, cart.State);
            Assert.True(cart.IsCardNumberValid);
            Assert.False(cart.IsMonthValid || cart.IsYearValid || cart.IsCvcValid || cart.IsEmailValid);
            Assert.Equal(new[] { "Pay", "PreCheckFailed" }, _wizard.Calls);
            // Focusing any input field clears every error flag at once.
            cart.InputFieldGotFocusCommand.Execute(null);
            Assert.True(cart.IsMonthValid && cart.IsYearValid && cart.IsCvcValid && cart.IsEmailValid);
        }

        [Fact]
        public async Task DeclinedCardShowsTheFailureAndABadCardNumberIsFlagged()
        {
            var ui = GoldPackScreens();
            var analytics = new RecordingAnalytics();
            var offer = new Offer(29.95, Products.SuperSpeedPackUnlimited, PackType.SuperSpeed, OfferType.Unlimited);
            var cart = ShowCart(ui, new StripeBillingServer(), offer, analytics);
            // The price is shown as the currency code followed by the amount.
            Assert.Equal("USD 29.95", cart.Price);

            FillCard(cart, "4242424242424242");
            await PayAndFail(cart);

            Assert.Equal(StripeShoppingCartState.Fail, cart.State);
            Assert.Equal("Your card was declined.", cart.StripeErrorMessage);
            // The e-mail address has been trimmed by the time the payment fails.
            Assert.Equal("buyer@example.com", cart.Email);
            // A click on pay sends one cart-click event that names the offer's product.
            Assert.Equal(offer.Product.ToString(), Assert.IsType<StripeShoppingCartClickEvent>(Assert.Single(analytics.Events)).Product);
            cart.ClosePopupCommand.Execute(null);
            // Closing the popup returns the cart to Enter so the card can be filled in again.
            Assert.Equal(StripeShoppingCartState.Enter, cart.State);

            FillCard(cart, "4242424242424241");
            await PayAndFail(cart);

            Assert.Equal(StripeShoppingCartState.Fail, cart.State);
            // A number that fails the checksum is flagged on its field, with no error message from
            // the card service, and the cart stays open.
            Assert.False(cart.IsCardNumberValid);
            Assert.Null(cart.StripeErrorMessage);
            Assert.Contains(cart, _navigator.OpenViewModels);
            Assert.Equal(new[] { "Pay", "PayFailed", "Pay", "PayFailed" }, _wizard.Calls);
        }

        [Fact]
        public async Task PaidCardShowsSuccessAndClosesTheCart()
        {
            var ui = GoldPackScreens();
            var stripe = new PaidStripeAccount();
            var cart = ShowCart(ui, stripe, new Offer(19.95, Products.WebPackUnlimited, PackType.Web, OfferType.Unlimited), new RecordingAnalytics());
            var states = new List<StripeShoppingCartState>();
            // Records each State change in order, so the test can check the whole sequence.
            cart.PropertyChanged += (sender, args) => { if (args.PropertyName == "State") states.Add(cart.State); };

            FillCard(cart, "4242424242424242");
            // The debug command runs the same payment without the view's three-second pause; off
            // the test's context it may block on the payment.
            await Task.Run(() => cart.PayWithStripeSyncCommand.Execute(null));

            // The states go from Loading to Success, and success closes the cart; the wizard gets
            // Pay, Paid and then Close.
            Assert.Equal(new[] { StripeShoppingCartState.Loading, StripeShoppingCartState.Success }, states.ToArray());
            Assert.DoesNotContain(cart, _navigator.OpenViewModels);
            Assert.Equal(new[] { "Pay", "Paid", "Close" }, _wizard.Calls);
        }

        [Fact]
        public void PackSaleScreensNeedOneInitialization()
        {
            // With a null factory, showing a screen or applying a result before initialization
            // throws.
            var ui = new PackSaleUiService(null, _navigator, null);
            Assert.Throws<InvalidOperationException>(() => ui.ShowOffer());
            Assert.Throws<InvalidOperationException>(() => ui.ApplyKeyValidationResult(new KeyValidationResult(true, false, "K", false, false, false)));

            ui = GoldPackScreens();
            var error = Assert.Throws<InvalidOperationException>(() => ui.InitializeViewModels(_wizard, _wizard));
            // A second initialization of an already set-up service fails with this exact message.
            Assert.Equal("Already initialized", error.Message);
        }

        [Fact]
        public void ResourceTextsTakeTheirArguments()
        {
            var discount = new GiraffeOfferTextProvider("Gold Pack", 30, 19.99, "$");
            // The discount texts must contain the percentage, the currency sign and the price they
            // were given.
            Assert.Contains("30", discount.PackOffer);
            Assert.Contains("$", discount.OfferText);
            Assert.Contains("19.99", discount.OfferText);

            var installed = new PackInstalledTextProvider("Web Pack");
            Assert.Contains("Web Pack", installed.PackInstalledWindowTitle);
            // The installed texts must have no % placeholder left unfilled.
            Assert.DoesNotContain("%", installed.PackInstalledWindowText);

            var renewal = new StripeShoppingCartViewModelFactory(_navigator, new StripeCheckoutTextProviderFactory(), new StripePayments(new StripeBillingServer()),
                    new StripeLegalDocumentsOpener(new UrlOpenerConsole()), new RecordingAnalytics(), new HostEmailValidator())
                .CreateViewModel(new PaymentInfo(Guid.NewGuid(), new SubscriptionOffer(2.95, Products.GoldPackOneWeek, PackType.Gold, OfferType.SubscriptionWeek, subscriptionPrice: 4.95)));
            var text = ((StripeShoppingCartViewModel)renewal).SubscriptionRenewInformation;
            // The renewal text names the 4.95 subscription price rather than the 2.95 first
            // payment.
            Assert.Contains("USD 4.95", text);
            // The renewal date is seven days ahead for a weekly offer, in the short date format of
            // the current UI culture.
            Assert.Contains(DateTime.Now.AddDays(7).ToString("d", System.Globalization.CultureInfo.CurrentUICulture), text);
        }
    }
}
