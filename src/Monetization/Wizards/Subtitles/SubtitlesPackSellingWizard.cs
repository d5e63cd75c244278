/*
 * Sells the subtitles pack through a wizard whose flow is driven by a state machine. On each
 * CreateInstance call, the factory builds the offer texts, a pay-and-use discount offer priced by
 * the discount provider, the view-model factory, the UI service and a new state machine starting
 * in Initial. It then hands these, with its injected services, to a new wizard. The wizard turns
 * UI callbacks (offer buttons, key entry, Stripe cart results) into triggers fired on the machine.
 * The machine's events call back into the wizard to show windows, check or activate keys, start
 * payments and send analytics. Start picks the first trigger, and the machine's Completed is
 * relayed outward.
 */
using System;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Subtitles;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Resources;
using Monetization.Services;
using Monetization.ResultHandlers;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.ShoppingCartEvents;

namespace Monetization.Wizards.Subtitles
{
    /// <summary>
    /// Holds the shared services each wizard needs; its fields are readonly, so one factory can
    /// create many wizards from the same set.
    /// </summary>
    public class SubtitlesPackSellingWizardFactory : ISubtitlesPackSellingWizardFactory
    {
        private readonly IPack _subtitlesPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _subtitlesPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Passed to each wizard, where it decides whether the discount offer is shown or the close
        /// trigger is fired instead.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public SubtitlesPackSellingWizardFactory(
            IPack subtitlesPack,
            INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker subtitlesPackLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IPackOffersFactory packOffersFactory,
            IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _subtitlesPack = subtitlesPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _subtitlesPackLicenseChecker = subtitlesPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        /// <summary>
        /// Every call builds new text providers, offers, UI service and state machine, so two
        /// wizards from one factory share only the injected services; purchaseFormSource only
        /// selects which show-offer analytics event the wizard sends.
        /// </summary>
        public ISubtitlesPackSellingWizard CreateInstance(SubtitlesPackPurchaseFormSource purchaseFormSource)
        {
            var offerPackFormsTextProvider = new SubtitlesPackFormsTextProvider();
            var offerPackFeaturesTextProvider =
                new SubtitlesPackFeaturesTextProvider();

            Currency currency = _offerCurrencyProvider.GetCurrency();
            // The cast needs the subscription price provider to also implement
            // IDiscountPriceProvider; if it does not, an InvalidCastException is thrown before any
            // wizard exists.
            var discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            // The regular offers are built from the same provider object that the discount offer
            // reads below.
            var subtitlesOffers = _packOffersFactory.GetSubtitlesPackOffers(_subscriptionPricesProvider);

            // The discount offer is always PayAndUse, at the provider's discount price and in the
            // currency read above, so its price and currency match the text built next.
            var discountOffer = new Offer(discountPriceProvider.GetDiscountPrice(), Products.SubtitlesPack,
                PackType.Subtitles, OfferType.PayAndUse, currency);

            // The discount amount, the same discount price and the currency sign feed the discount
            // offer's wording.
            var offerTextProvider = new GiraffeOfferTextProvider(Resources.Monetization.CarambaForSubtitlesPack,
                discountPriceProvider.GetDiscount(), discountPriceProvider.GetDiscountPrice(),
                currency.ToCurrencySign());
            
            var discountOfferViewModelFactory =
                new DiscountOfferViewModelFactory(discountOffer, offerTextProvider, offerPackFormsTextProvider);

            // The view-model factory receives both the regular offers and the discount-offer
            // factory, so one UI service can show either offer.
            var packSaleUiService = new PackSaleUiService(new PackViewModelsFactory(_keyValidationTextProvider,
                offerPackFormsTextProvider, offerPackFeaturesTextProvider, _offerDesignProvider,
                discountOfferViewModelFactory, subtitlesOffers),
                _navigator, _dialogShower);

            // Each wizard gets its own state machine, created in the Initial state.
            return new SubtitlesPackSellingWizard(_subtitlesPack, _subtitlesPackLicenseChecker,
                new SubtitlesPackStateMachine(_executor, SubtitlesPackSellingState.Initial), packSaleUiService,
                _keyActivationStatisticsSender, _analytics, _payPalPaymentSystem, _reactivateKeyService, 
                _giraffeDisplayCondition, purchaseFormSource, _offerAnalyticsSender, 
                _discountOfferAnalyticsSender, _stripeShoppingCartViewModelFactory, _paymentAnalyticsSender);
        }
    }

    /// <summary>
    /// Implements the handler interfaces itself so it can pass itself to the UI service as the
    /// receiver of offer, close, key-entry and Stripe cart callbacks, each of which becomes a state
    /// machine trigger.
    /// </summary>
    public class SubtitlesPackSellingWizard : ISubtitlesPackSellingWizard, IOfferResultHandler, ICloseHandler,
        IEnterKeyResultHandler, IPackSellingWizardSpy, IStripeShoppingCartHandler
    {
        private readonly IPack _subtitlesPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly ISubtitlesPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly SubtitlesPackPurchaseFormSource _purchaseFormSource;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        /// <summary>
        /// Set only when the Stripe cart opens and never cleared; it stays null until then, which
        /// is why the close handler checks for null.
        /// </summary>
        private IStripeShoppingCartViewModel _stripeShoppingCartViewModel;
        /// <summary>
        /// Cast on every read; it throws InvalidCastException if the UI service does not implement
        /// IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;
        /// <summary>
        /// One id per wizard, attached to the show-form analytics events so all events from one
        /// wizard carry the same id.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        public SubtitlesPackSellingWizard(IPack subtitlesPack, ILicenseChecker licenseChecker,
            ISubtitlesPackStateMachine stateMachine, IPackSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem, IReactivateKeyService reactivateKeyService, 
            IBusinessFeature giraffeDisplayCondition, SubtitlesPackPurchaseFormSource purchaseFormSource, 
            IOfferAnalyticsSender offerAnalyticsSender, IDiscountOfferAnalyticsSender discountOfferAnalyticsSender, 
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory, IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _subtitlesPack = subtitlesPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;

            // The UI service gets this wizard in two handler roles. The fields assigned after the
            // subscriptions below are still null during this call.
            _packSaleUiService.InitializeViewModels(this, this);

            // Each state machine event is routed to one handler below; the machine decides when
            // each fires, and the handlers do the UI and analytics work for it.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
            _stateMachine.StripeShoppingCartOpening += StripeShoppingCartOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            _stateMachine.CloseStripeShoppingCart += StateMachineOnCloseStripeShoppingCart;
            _stateMachine.StripeShoppingCartPayButtonClicked += StripeShoppingCartPayButtonClicked;
            _stateMachine.StripeShoppingCartPaymentProcessSuccessful += StripeShoppingCartPaymentProcessSuccessful;
            _stateMachine.PayPalTabOpened += PayPalTabOpened;
            // Completed is read when the machine completes, not now, so handlers added to the
            // wizard's Completed after construction still receive it; with none, the null check
            // skips the call.
            _stateMachine.Completed += () =>
            {
                Completed?.Invoke();
            };

            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _purchaseFormSource = purchaseFormSource;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        /// <summary>
        /// Read from the machine on each access; the analytics helpers compare it with the
        /// discount-path states to choose the Giraffe or regular pack label.
        /// </summary>
        public SubtitlesPackSellingState State => _stateMachine.CurrentState;

        private void ShowOffer(object sender, EventArgs e)
        {
            SendShowOfferEvent(PackType.Subtitles.ToString());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// When the discount condition does not apply, no discount window opens and CloseClicked is
        /// fired, the same trigger HandleClose fires when a user closes.
        /// </summary>
        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.Subtitles.ToString());
                _packSaleUiService.ShowDiscountOffer();
            }
            else
            {
                HandleClose();
            }
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        /// <summary>
        /// The PayPal payment starts with a fresh payment session id. Analytics run before
        /// ShoppingCartOpened is fired, so State still holds the cart-opening state and
        /// SendAnalyticsOnPaypalButtonClicked can tell the discount path from the regular one.
        /// </summary>
        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.ShoppingCartOpened);
        }

        /// <summary>
        /// Unlike the PayPal path, no trigger is fired here; the cart, given this wizard as its
        /// handler, reports back through the IStripeShoppingCartHandler methods below. The view
        /// model is kept so a later close event can close this cart.
        /// </summary>
        private void StripeShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            SendAnalyticsOnStripeButtonClicked(offerAcceptedEventArgs);
            // The payment analytics sender may be null; then the session id is simply not sent.
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
            _stripeShoppingCartViewModel =
                _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);
            _packSaleUiService.ShowStripeShoppingCart(_stripeShoppingCartViewModel, this);
        }

        /// <summary>
        /// If the disabled-context call does not run the action, keyValidationResult stays null and
        /// null is passed to the reactivation service and the UI alike.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult keyValidationResult = null;

            _packSaleUiService.ExecuteInDisabledKeyEnterContext(
                () => { keyValidationResult = _licenseChecker.CheckKey(e.Key, true); });

            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);

            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Activation and the optional statistics send happen before SuccessDialogShow is fired, so
        /// the pack is already active if the machine raises the success dialog during Fire; the key
        /// window closes last.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _subtitlesPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        /// <summary>
        /// Also called by ShowDiscountOffer when the discount condition fails.
        /// </summary>
        public void HandleClose()
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.CloseClicked);
        }

        /// <summary>
        /// These handlers only translate UI actions into triggers; any key string rides along as
        /// the trigger argument, and what happens next is decided by the machine.
        /// </summary>
        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferStripeButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Bypasses the state machine: on a successful reactivation the pack is activated and the
        /// key window closed directly, with no trigger fired, so the machine's state is unchanged;
        /// a failed attempt does nothing here.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _subtitlesPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Raised when the state machine reports Completed, through the relay set up in the
        /// constructor.
        /// </summary>
        public event Action Completed;

        /// <summary>
        /// The first trigger depends on installation: an installed pack goes straight to the
        /// installed-key view with its current license key, otherwise the offer is shown.
        /// GetLicense is called only when the pack reports installed.
        /// </summary>
        public void Start()
        {
            if (_subtitlesPack.IsInstalled)
            {
                _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyInstalledShow,
                    _subtitlesPack.GetLicense().Key);
            }
            else
            {
                _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferShow);
            }
        }

        /// <summary>
        /// packName goes only to the offer analytics sender; the general event always uses the
        /// fixed Subtitles Pack label. Each known form source maps to its own show-wizard event,
        /// and any other value falls to the generic one, all carrying this wizard's session id.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Subtitles Pack", false));
            _offerAnalyticsSender.SendShowOfferEvent(packName, null);
            switch (_purchaseFormSource)
            {
                case SubtitlesPackPurchaseFormSource.FromMenu:
                    _analytics.HandleEvent(new SubtitlesPackShowWizardFromMenuEvent(_wizardSessionId));
                    break;
                case SubtitlesPackPurchaseFormSource.FromAds:
                    _analytics.HandleEvent(new SubtitlesPackShowWizardFromAdsEvent(_wizardSessionId));
                    break;
                case SubtitlesPackPurchaseFormSource.FromEditor:
                    _analytics.HandleEvent(new SubtitlesPackShowWizardFromEditorEvent(_wizardSessionId));
                    break;
                case SubtitlesPackPurchaseFormSource.FromConversion:
                    _analytics.HandleEvent(new SubtitlesPackShowWizardFromConversionEvent(_wizardSessionId));
                    break;
                case SubtitlesPackPurchaseFormSource.FromMainWindow:
                    _analytics.HandleEvent(new SubtitlesPackShowWizardFromMainWindowEvent(_wizardSessionId));
                    break;
                default:
                    _analytics.HandleEvent(new SubtitlesPackShowWizardEvent(_wizardSessionId));
                    break;
            }
        }

        /// <summary>
        /// Sends the Giraffe-labelled events; packName again goes only to the discount analytics
        /// sender.
        /// </summary>
        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Subtitles Pack", false));
            _analytics.HandleEvent(new GiraffeSubtitlesPackShowFormEvent(_wizardSessionId));
            
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName, null);
        }

        /// <summary>
        /// On the discount path only the discount events go out. Otherwise the per-type event is
        /// sent only for OneYear and PayAndUse offers, while the pay-selected event goes out for
        /// any type. Example: a OneYear offer outside the discount state sends the one-year click
        /// event, the pay-selected event and a click event labelled Subtitles Pack with PP and
        /// OneYear.
        /// </summary>
        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            if (State == SubtitlesPackSellingState.OpenPayPalShoppingCartFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeSubtitlesPackPayPalClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }
            else
            {
                if (offerAcceptedEventArgs.Offer.Type == OfferType.OneYear)
                {
                    _analytics.HandleEvent(new SubtitlesPackPayPalOneYearClickEvent());
                }
                else if (offerAcceptedEventArgs.Offer.Type == OfferType.PayAndUse)
                {
                    _analytics.HandleEvent(new SubtitlesPackPayPalUnlimitedClickEvent());
                }
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }
            // The label uses the same state check as above, and the offer type name is the third
            // field.
            ClickPaymentButtonEvent clickPaymentButtonEvent = State == SubtitlesPackSellingState.OpenPayPalShoppingCartFromDiscount ? new ClickPaymentButtonEvent("Giraffe Subtitles Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()) : new ClickPaymentButtonEvent("Subtitles Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        /// <summary>
        /// Checks StripeShoppingCartFromDiscount, not the PayPal discount state, and has no
        /// per-type events; the show event carries the offer's product name.
        /// </summary>
        private void SendAnalyticsOnStripeButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            ClickPaymentButtonEvent clickPaymentButtonEvent = State == SubtitlesPackSellingState.StripeShoppingCartFromDiscount ? new ClickPaymentButtonEvent("Giraffe Subtitles Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString()) : new ClickPaymentButtonEvent("Subtitles Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        /// <summary>
        /// Does nothing if no Stripe cart was opened in this wizard; the stored view model is not
        /// cleared, so a repeated close event passes the same one again.
        /// </summary>
        private void StateMachineOnCloseStripeShoppingCart(object sender, EventArgs e)
        {
            if (_stripeShoppingCartViewModel == null)
            {
                return;
            }

            _packSaleUiService.CloseStripeShoppingCart(_stripeShoppingCartViewModel);
        }

        /// <summary>
        /// Analytics only: the label follows whether the machine is in the Stripe discount state
        /// when the event is raised.
        /// </summary>
        private void StripeShoppingCartPayButtonClicked(object sender, PayButtonClickedEventArgs e)
        {
            var payButtonClick = State == SubtitlesPackSellingState.StripeShoppingCartFromDiscount
                ? new PayButtonClick("Giraffe Subtitles Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString())
                : new PayButtonClick("Subtitles Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(payButtonClick);
        }

        /// <summary>
        /// Same label rule as the pay click, recording the type of the offer that was paid for.
        /// </summary>
        private void StripeShoppingCartPaymentProcessSuccessful(object sender, SuccessfulPaymentEventArgs e)
        {
            var successfulPayment = State == SubtitlesPackSellingState.StripeShoppingCartFromDiscount
                ? new Analytics.Events.ShoppingCartEvents.SuccessfulPayment("Giraffe Subtitles Pack",
                    "Stripe", e.PaymentInfo.Offer.Type.ToString())
                : new Analytics.Events.ShoppingCartEvents.SuccessfulPayment("Subtitles Pack", "Stripe",
                    e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(successfulPayment);
        }

        /// <summary>
        /// Checks OpenPayPalTabFromDiscount, the PayPal-tab counterpart of the discount states
        /// above.
        /// </summary>
        private void PayPalTabOpened(object sender, PayPalOpenedEventArgs e)
        {
            var paypalOpened = State == SubtitlesPackSellingState.OpenPayPalTabFromDiscount
                ? new PayPalOpened("Giraffe Subtitles Pack", e.PaymentInfo.Offer.Type.ToString())
                : new PayPalOpened("Subtitles Pack", e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(paypalOpened);
        }

        /// <summary>
        /// Fires the same trigger as HandlePayWithPayPal, so either entry point leads to the same
        /// transition.
        /// </summary>
        public void HandlePayWithPayPalButtonClicked(IOffer offer)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        /// <summary>
        /// The Stripe cart callbacks are explicit interface members, reachable only through
        /// IStripeShoppingCartHandler, which is how the cart receives this wizard in
        /// StripeShoppingCartOpening; each forwards its result as a trigger, passing the payment
        /// info where it has one.
        /// </summary>
        void IStripeShoppingCartHandler.HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.PaymentProcessSuccessful, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.PayClicked, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePaymentProcessFail()
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.PaymentProcessFail);
        }

        void IStripeShoppingCartHandler.HandleCardPreCheckFail()
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.CardPreCheckFail);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabOpened(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.PayPalTabOpened, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabClosed()
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.PayPalTabClosed);
        }
    }
}
