/*
 * Drives the web pack sale flow by passing UI callbacks to a state machine and reacting to the
 * events the machine raises. User actions arrive through the public Handle methods, which only
 * fire triggers. The machine's events then reach the private handlers, which show windows, open
 * PayPal or Stripe payment, validate or activate keys and send analytics. The analytics code reads
 * State to label each event as the discount path ("Giraffe Web Pack") or the regular path ("Web
 * Pack"), so it depends on when the machine changes state. Start must be called after construction
 * to show the first offer, and the machine's Completed is passed on as this wizard's Completed.
 */
using System;

using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.ShoppingCartEvents;

using Common.Features;
using Common.Tools;
using Common.Tools.License;

using Monetization.Packs;
using Monetization.Packs.Web;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.ViewModels;

namespace Monetization.Wizards.Web
{
    public class WebPackSellingWizard: IWebPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy, IStripeShoppingCartHandler
    {
        public event Action Completed;
        private readonly IPack _webPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IWebPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        /// <summary>
        /// Set each time a Stripe cart opens and used later to close that cart; it stays null until
        /// the first Stripe cart, which is why the close handler checks it.
        /// </summary>
        private IStripeShoppingCartViewModel _stripeShoppingCartViewModel;
        /// <summary>
        /// One id per wizard instance, sent with the show and PayPal-click events so they can be
        /// grouped; payment ids are separate and new for each cart opening.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        /// <summary>
        /// Casts on every access, so it throws InvalidCastException if the injected service does
        /// not implement the spy interface.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

        public WebPackSellingWizard(
            IPack webPack,
            ILicenseChecker licenseChecker,
            IWebPackStateMachine stateMachine,
            IPackSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _webPack = webPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;

            // Registers this wizard in both handler roles the view models report to, so UI actions
            // come back to the Handle methods below.
            packSaleUiService.InitializeViewModels(this, this);

            // Subscribing in the constructor means events raised once Start runs already have
            // handlers; nothing here unsubscribes.
            _stateMachine.OfferShow += this.ShowOffer;
            _stateMachine.DiscountOfferShow += this.ShowDiscountOffer;
            _stateMachine.EnterKeyShow += this.KeyEnter;
            _stateMachine.PayPalShoppingCartOpening += this.PayPalShoppingCartOpening;
            _stateMachine.StripeShoppingCartOpening += this.StripeShoppingCartOpening;
            _stateMachine.EnterKeyTyping += this.KeyEnterTyping;
            _stateMachine.EnterKeyAccept += this.KeyEnterAccept;
            _stateMachine.SuccessDialog += this.ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += this.EnterKeyInstalled;
            _stateMachine.CloseStripeShoppingCart += this.StateMachineOnCloseStripeShoppingCart;
            _stateMachine.StripeShoppingCartPayButtonClicked += this.StripeShoppingCartPayButtonClicked;
            _stateMachine.StripeShoppingCartPaymentProcessSuccessful += this.StripeShoppingCartPaymentProcessSuccessful;
            _stateMachine.PayPalTabOpened += this.PayPalTabOpened;
            // Passed on through a lambda so listeners on this wizard see the machine finish; the
            // null-conditional call does nothing when nobody listens.
            _stateMachine.Completed += () => this.Completed?.Invoke();

            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public WebPackSellingState State => _stateMachine.CurrentState;

        /// <summary>
        /// Starts a PayPal payment for the chosen offer under a new payment id, then advances the
        /// machine itself.
        /// </summary>
        void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            // Sent before ShoppingCartOpened is fired because the analytics read State to choose
            // the discount or regular label, and the trigger may move the machine to another
            // state.
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
            _stateMachine.Fire(WebPackStateMachineTrigger.ShoppingCartOpened);
        }

        /// <summary>
        /// Unlike the PayPal handler, this fires no trigger: the cart reports back through the
        /// IStripeShoppingCartHandler methods, and the view model is kept so the close event can
        /// find it.
        /// </summary>
        void StripeShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            SendAnalyticsOnStripeButtonClicked(offerAcceptedEventArgs);
            // The payment analytics sender may be null, in which case no payment session id is
            // sent.
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
            _stripeShoppingCartViewModel = _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);
            _packSaleUiService.ShowStripeShoppingCart(_stripeShoppingCartViewModel, this);
        }

        /// <summary>
        /// Checks the key on every change. The lambda assigns the result, so this relies on
        /// ExecuteInDisabledKeyEnterContext running it before it returns; otherwise null is passed
        /// to both calls below.
        /// </summary>
        void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult keyValidationResult = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => { keyValidationResult = _licenseChecker.CheckKey(e.Key, true); });

            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);

            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Activates the pack and fires SuccessDialogShow before closing the key window; the
        /// success dialog itself is shown by the machine's SuccessDialog event.
        /// </summary>
        void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _webPack.Activate(e.Key);

            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);

            _stateMachine.Fire(WebPackStateMachineTrigger.SuccessDialogShow);

            _packSaleUiService.CloseEnterKey();
        }

        void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        void KeyEnter(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        void ShowOffer(object sender, EventArgs e)
        {
            SendShowOfferEvent(PackType.WebPack.ToString());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// When the discount offer's business condition does not apply, the offer is skipped and
        /// treated as a close click, firing CloseClicked instead of showing anything.
        /// </summary>
        void ShowDiscountOffer(object sender, EventArgs e)
        {
            if (_giraffeDisplayCondition.IsApplicable() == false)
            {
                HandleClose();
                return;
            }

            SendShowDiscountOfferEvent(PackType.WebPack.ToString());
            _packSaleUiService.ShowDiscountOffer();
        }

        public void HandleClose()
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);

        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferStripeButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Activates and reports the key only when reactivation succeeds; on failure nothing
        /// happens. Unlike KeyEnterAccept, no trigger is fired, so the machine is not told of this
        /// activation.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _webPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void Start()
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferShow);
        }


        public void ShowEnterKeyInstalled()
        {
            // Passes the key of the pack's current license as the trigger argument.
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyInstalledShow, _webPack.GetLicense().Key);
        }

        public void HandleGetFreeKeyLink(string key)
        {
            // This wizard offers no free-key path, so any call throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sends the same show to three channels: the session-tagged event, the generic pack offer
        /// event and the offer sender.
        /// </summary>
        void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new WebPackShowOfferEvent(_wizardSessionId));
            _analytics.HandleEvent(new ShowPackOfferEvent("Web Pack", false));
            _offerAnalyticsSender.SendShowOfferEvent(packName, null);
        }

        /// <summary>
        /// The discount counterpart of SendShowOfferEvent, using the Giraffe events and the
        /// discount sender.
        /// </summary>
        void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new GiraffeWebPackShowFormEvent(_wizardSessionId));
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Web Pack", false));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName, null);
        }

        void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Only this discount state picks the Giraffe event and the discount sender; every
            // other state counts as the regular offer.
            if (State == WebPackSellingState.OpenPayPalShoppingCartFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeWebPackPayPalClickEvent(_wizardSessionId, offerAcceptedEventArgs.Offer.Type.ToString()));
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }
            else
            {
                _analytics.HandleEvent(new WebPackPayPalClickEvent(_wizardSessionId, offerAcceptedEventArgs.Offer.Type.ToString()));
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }

            // For example, in OpenPayPalShoppingCartFromDiscount with an offer of type Annual,
            // this gives ClickPaymentButtonEvent("Giraffe Web Pack", "PP", "Annual").
            var clickPaymentButtonEvent = State == WebPackSellingState.OpenPayPalShoppingCartFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Web Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Web Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()); 

            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        void SendAnalyticsOnStripeButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            // The Stripe path checks StripeShoppingCartFromDiscount, while PayPal checks
            // OpenPayPalShoppingCartFromDiscount, because each payment path has its own discount
            // state.
            var clickPaymentButtonEvent = State == WebPackSellingState.StripeShoppingCartFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Web Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString()) 
                : new ClickPaymentButtonEvent("Web Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        void StateMachineOnCloseStripeShoppingCart(object sender, EventArgs eventArgs)
        {
            // Nothing to close if no Stripe cart has been opened yet.
            if (_stripeShoppingCartViewModel == null)
            {
                return;
            }

            _packSaleUiService.CloseStripeShoppingCart(_stripeShoppingCartViewModel);
        }

        void StripeShoppingCartPayButtonClicked(object sender, PayButtonClickedEventArgs e)
        {
            // Labelled by the current state in the same way as the cart-opening event, so pay
            // clicks match the offer that was shown.
            var payButtonClick = State == WebPackSellingState.StripeShoppingCartFromDiscount
                ? new PayButtonClick("Giraffe Web Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString())
                : new PayButtonClick("Web Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(payButtonClick);
        }

        void StripeShoppingCartPaymentProcessSuccessful(object sender, SuccessfulPaymentEventArgs e)
        {
            // Sends the success event only; activation and closing the cart are left to the state
            // machine's handling of PaymentProcessSuccessful.
            var successfulPaymentEvent = State == WebPackSellingState.StripeShoppingCartFromDiscount
                ? new SuccessfulPayment("Giraffe Web Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString())
                : new SuccessfulPayment("Web Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(successfulPaymentEvent);
        }

        void PayPalTabOpened(object sender, PayPalOpenedEventArgs e)
        {
            // The PayPal tab has its own discount state, OpenPayPalTabFromDiscount, which is
            // checked here instead of the cart state.
            var payPalOpenedEvent = State == WebPackSellingState.OpenPayPalTabFromDiscount
                ? new PayPalOpened("Giraffe Web Pack", e.PaymentInfo.Offer.Type.ToString())
                : new PayPalOpened("Web Pack", e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(payPalOpenedEvent);
        }

        public void HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo)
        {
            // Called by the Stripe cart; the machine answers with
            // StripeShoppingCartPayButtonClicked, which is handled above for analytics.
            _stateMachine.Fire(WebPackStateMachineTrigger.PayClicked, paymentInfo);
        }

        public void HandlePayWithPayPalButtonClicked(IOffer offer)
        {
            // Fires the same trigger as HandlePayWithPayPal, so choosing PayPal from within the
            // Stripe cart follows the regular PayPal opening path.
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.PaymentProcessSuccessful, paymentInfo);
        }

        public void HandlePaymentProcessFail()
        {
            // The failure carries no payment info, so any retry or message is decided by the state
            // machine.
            _stateMachine.Fire(WebPackStateMachineTrigger.PaymentProcessFail);
        }

        public void HandleCardPreCheckFail()
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.CardPreCheckFail);
        }

        /// <summary>
        /// Passes the payment info on so PayPalTabOpened can read the offer type for analytics.
        /// </summary>
        public void HandlePayPalTabOpened(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.PayPalTabOpened, paymentInfo);
        }

        public void HandlePayPalTabClosed()
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.PayPalTabClosed);
        }
    }
}
