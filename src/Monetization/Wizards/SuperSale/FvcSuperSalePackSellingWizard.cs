/*
 * Runs the super sale pack purchase and key-entry flow as a loop between the UI and a state
 * machine: the public Handle methods and the Stripe cart callbacks turn user actions into
 * triggers, and the state machine answers with events. The private handlers react to those events
 * by showing or closing UI, sending analytics, starting payments or activating keys. Some handlers
 * fire a follow-up trigger. The constructor subscribes to every event before anything can fire,
 * and Start then picks the first step. The only mutable state is the Stripe cart view model, which
 * is stored when the cart opens and read when it closes.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.ShoppingCartEvents;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.SuperSale;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.SuperSale;
using Monetization.ViewModels;

namespace Monetization.Wizards.SuperSale
{
    /// <summary>
    /// One instance plays several handler roles at once, so the UI service, the Stripe cart and
    /// callers all reach the same state machine through it.
    /// </summary>
    public class FvcSuperSalePackSellingWizard
        : IFvcSuperSalePackSellingWizard
        , IOfferResultHandler
        , ICloseHandler
        , IEnterKeyResultHandler
        , ISuperSalePackSellingWizardSpy
        , IStripeShoppingCartHandler
    {
        private readonly IFvcSuperSalePackStateMachine _fvcSuperSalePackStateMachine;
        private readonly IPack _superSalePack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IFvcSuperSalePackUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        private readonly IOffer _offer;
        /// <summary>
        /// Null until the first Stripe cart opening. It is replaced on every opening and never
        /// cleared, so a close always targets the most recently created cart.
        /// </summary>
        private IStripeShoppingCartViewModel _stripeShoppingCartViewModel;
        /// <summary>
        /// Created once per wizard instance, so every show-offer event from the same wizard carries
        /// the same id.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        public FvcSuperSalePackSellingWizard(IPack superSalePack,
            ILicenseChecker licenseChecker,
            IFvcSuperSalePackStateMachine fvcSuperSalePackStateMachine,
            IFvcSuperSalePackUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IOfferAnalyticsSender offerAnalyticsSender,
            IPaymentParametersBuilder paymentParametersBuilder,
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
            IWebPaymentAnalyticsSender paymentAnalyticsSender,
            IOffer offer)
        {
            _fvcSuperSalePackStateMachine = fvcSuperSalePackStateMachine;
            _superSalePack = superSalePack;
            _licenseChecker = licenseChecker;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            // The UI service receives this instance in both handler roles. This call runs before
            // the later fields in the constructor are assigned.
            _packSaleUiService.InitializeViewModels(this, this);

            _fvcSuperSalePackStateMachine.OfferShow += ShowOffer;
            _fvcSuperSalePackStateMachine.EnterKeyShow += KeyEnter;
            _fvcSuperSalePackStateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
            _fvcSuperSalePackStateMachine.StripeShoppingCartOpening += StripeShoppingCartOpening;
            _fvcSuperSalePackStateMachine.ReferalUrlOpening += ReferalUrlOpening;
            _fvcSuperSalePackStateMachine.EnterKeyTyping += KeyEnterTyping;
            _fvcSuperSalePackStateMachine.EnterKeyAccept += KeyEnterAccept;
            _fvcSuperSalePackStateMachine.SuccessDialog += ShowSuccessDialog;
            _fvcSuperSalePackStateMachine.CloseStripeShoppingCart += StateMachineOnCloseStripeShoppingCart;

            _fvcSuperSalePackStateMachine.StripeShoppingCartPayButtonClicked += StripeShoppingCartPayButtonClicked;
            _fvcSuperSalePackStateMachine.StripeShoppingCartPaymentProcessSuccessful += StripeShoppingCartPaymentProcessSuccessful;
            _fvcSuperSalePackStateMachine.PayPalTabOpened += PayPalTabOpened;

            _fvcSuperSalePackStateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The lambda reads Completed when the state machine raises the event, not when it
            // subscribes, so handlers added after construction still receive it. With no
            // subscribers the null-conditional call does nothing.
            _fvcSuperSalePackStateMachine.Completed += () => { Completed?.Invoke(); };

            _reactivateKeyService = reactivateKeyService;
            _paymentParametersBuilder = paymentParametersBuilder;
            _offerAnalyticsSender = offerAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
            _offer = offer;
        }

        public event Action Completed;

        public FvcSuperSalePackSellingState State { get { return _fvcSuperSalePackStateMachine.CurrentState; } }
        /// <summary>
        /// The cast throws InvalidCastException if the injected UI service does not also implement
        /// the spy interface.
        /// </summary>
        public ISuperSalePackUiServiceSpy PackSaleUiService { get { return (ISuperSalePackUiServiceSpy)_packSaleUiService; } }

        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // A fresh Guid for each opening gives every PayPal attempt its own payment session id.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
            // The payment starts and analytics are sent first; this trigger then moves the state
            // machine past the opening step.
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.ShoppingCartOpened);
        }

        private void StripeShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // The Stripe path fires no trigger here. The cart reports progress back through the
            // IStripeShoppingCartHandler methods.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            SendAnalyticsOnStripeButtonClicked(offerAcceptedEventArgs);
            // The payment analytics sender is optional; when it is null, only the button analytics
            // above are sent.
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
            // Stored so StateMachineOnCloseStripeShoppingCart can close this same cart later.
            _stripeShoppingCartViewModel = _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);

            // Passing this makes the cart call the explicit IStripeShoppingCartHandler
            // implementations below.
            _packSaleUiService.ShowStripeShoppingCart(_stripeShoppingCartViewModel, this);
        }

        private void ReferalUrlOpening(object sender, KeyChangedEventArgs e)
        {
            _analytics.HandleEvent(new GetFreeKeyButtonPressedEvent(e.Key));
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.OpenedReferalUrl);
        }

        private void ShowOffer(object sender, EventArgs e)
        { 
            SendShowOfferEvent(PackType.SuperSale.ToString());
            _packSaleUiService.ShowOffer();
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult keyValidationResult = null;
            // The closure captures the result. If the disabled context does not run the action,
            // keyValidationResult stays null and that null is passed on to both calls below.
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => keyValidationResult = _licenseChecker.CheckKey(e.Key, true));
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _superSalePack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            // The trigger is fired while the key-entry window is still open; whatever the state
            // machine does on it happens before CloseEnterKey runs.
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.SuccessDialogShow);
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

        public void Start()
        {
            // An installed pack skips the offer entirely and shows its current license key
            // instead.
            if (_superSalePack.IsInstalled)
            {
                _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.EnterKeyInstalledShow, _superSalePack.GetLicense().Key);
                return;
            }

            // With no pack installed, the flow starts directly on the card path with the injected
            // offer, as if its Stripe button had been clicked.
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.OfferStripeButtonClicked, _offer);
        }

        public void HandleClose()
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            // HandlePayWithPayPalButtonClicked fires the same trigger with the same argument.
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.OfferStripeButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
        }

        public void HandleReactivateKeyLink(string key)
        {
            // Reactivation bypasses the state machine: no trigger is fired, so no success dialog
            // follows, unlike KeyEnterAccept. When TryReactivateKey returns false, nothing
            // happens.
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _superSalePack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.EnterKeyGetFreeKey, key);
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            _analytics.HandleEvent(new SuperSalePaymentButtonClickEvent("paypal"));
            // This path reports the channel as "PP"; the card path reports "Stripe" in the same
            // event type.
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()));

            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
        }

        private void StateMachineOnCloseStripeShoppingCart(object sender, EventArgs eventArgs)
        {
            // Guards a close that arrives before any Stripe cart was opened.
            if (_stripeShoppingCartViewModel == null)
                return;

            _packSaleUiService.CloseStripeShoppingCart(_stripeShoppingCartViewModel);
        }

        private void SendAnalyticsOnStripeButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Only the Stripe path sends a cart-show event, built from the offer's product rather
            // than its type.
            _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            _analytics.HandleEvent(new SuperSalePaymentButtonClickEvent("card"));
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString()));
        }

        public void HandlePayWithPayPalButtonClicked(IOffer offer)
        { 
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        /// <summary>
        /// The state machine is the only way these cart callbacks reach the rest of the wizard.
        /// Analytics for a successful payment come back through the
        /// StripeShoppingCartPaymentProcessSuccessful event handler.
        /// </summary>
        void IStripeShoppingCartHandler.HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.PaymentProcessSuccessful, paymentInfo);
        }

        /// <summary>
        /// The matching pay-click analytics are sent from StripeShoppingCartPayButtonClicked when
        /// the state machine raises that event.
        /// </summary>
        void IStripeShoppingCartHandler.HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.PayClicked, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePaymentProcessFail()
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.PaymentProcessFail);
        }

        void IStripeShoppingCartHandler.HandleCardPreCheckFail()
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.CardPreCheckFail);
        }

        /// <summary>
        /// The matching PayPal-opened analytics are sent from the PayPalTabOpened event handler.
        /// </summary>
        void IStripeShoppingCartHandler.HandlePayPalTabOpened(IPaymentInfo paymentInfo)
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.PayPalTabOpened, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabClosed()
        {
            _fvcSuperSalePackStateMachine.Fire(FvcSuperSalePackStateMachineTrigger.PayPalTabClosed);
        }

        private void StripeShoppingCartPayButtonClicked(object sender, PayButtonClickedEventArgs e)
        {
            // This handler and the two below only send analytics and change no state. Each reports
            // the offer type taken from the payment info the cart passed in.
            _analytics.HandleEvent(new PayButtonClick("Super Sale Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString()));
        }

        private void StripeShoppingCartPaymentProcessSuccessful(object sender, SuccessfulPaymentEventArgs e)
        {
            _analytics.HandleEvent(new SuccessfulPayment("Super Sale Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString()));
        }

        private void PayPalTabOpened(object sender, PayPalOpenedEventArgs e)
        {
            _analytics.HandleEvent(new PayPalOpened("Super Sale Pack", e.PaymentInfo.Offer.Type.ToString()));
        }

        /// <summary>
        /// packName reaches only the offer analytics sender. The two events in this method always report
        /// the fixed name "Super Sale Pack" and the session id.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Super Sale Pack", false));
            _analytics.HandleEvent(new SuperSalePackShowOfferEvent(_wizardSessionId));

            // The null second argument is passed unchanged to the sender, as in the pay-selected
            // call above.
            _offerAnalyticsSender.SendShowOfferEvent(packName, null);
        }
    }
}
