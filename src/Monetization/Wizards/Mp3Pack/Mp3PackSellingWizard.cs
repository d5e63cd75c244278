/*
 * Runs the purchase flow for the Mp3 pack by turning UI callbacks into triggers on a state machine
 * and handling the events that machine raises. Each event handler shows or closes a dialog, starts
 * a PayPal or Stripe payment, checks or activates a key, and sends analytics. Start chooses the
 * first trigger from whether the pack is already installed, and Completed is re-raised when the
 * machine completes. Most analytics handlers read State while they run to label events as the
 * discount ("Giraffe") flow or the regular one. The Stripe cart view model is kept in a field so
 * that a later close event can target that same cart.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Features;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Mp3Pack;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.ViewModels;

namespace Monetization.Wizards.Mp3Pack
{
    /// <summary>
    /// Implements several handler interfaces so that the UI service and the Stripe cart call back
    /// into this one instance, which then forwards each action to the state machine.
    /// </summary>
    public class Mp3PackSellingWizard : IMp3PackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy, IStripeShoppingCartHandler
    {
        /// <summary>
        /// Created once per wizard instance; it is sent only with the discount form event, so it
        /// ties that event to this session.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();
        private readonly IPack _mp3Pack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IMp3PackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        /// <summary>
        /// Gates the discount offer; when it is not applicable, the discount step is closed instead
        /// of shown.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        /// <summary>
        /// Null until the Stripe cart first opens, then replaced on each opening; the close handler
        /// skips the UI call while it is still null.
        /// </summary>
        private IStripeShoppingCartViewModel _stripeShoppingCartViewModel;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;

        public Mp3PackSellingWizard(
            IPack mp3Pack,
            ILicenseChecker licenseChecker,
            IMp3PackStateMachine stateMachine,
            IPackSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IReferralSystemService referralSystemService,
            IBusinessFeature giraffeDisplayCondition,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            IPaymentParametersBuilder paymentParametersBuilder,
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _mp3Pack = mp3Pack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;

            // The same instance is passed as both handler arguments, so the view models report
            // user actions back to this wizard.
            _packSaleUiService.InitializeViewModels(this, this);

            // Each state machine event is mapped to one private handler here; these handlers do
            // the actual work, while the public Handle methods only fire triggers.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
            _stateMachine.StripeShoppingCartOpening += StripeShoppingCartOpening;
            _stateMachine.ReferalUrlOpening += ReferalUrlOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.CloseStripeShoppingCart += StateMachineOnCloseStripeShoppingCart;
            _stateMachine.StripeShoppingCartPayButtonClicked += StripeShoppingCartPayButtonClicked;
            _stateMachine.StripeShoppingCartPaymentProcessSuccessful += StripeShoppingCartPaymentProcessSuccessful;
            _stateMachine.PayPalTabOpened += PayPalTabOpened;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;

            // Relays completion; the null-conditional call lets the machine complete even when
            // nothing subscribes to Completed.
            _stateMachine.Completed += () => Completed?.Invoke();

            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _paymentParametersBuilder = paymentParametersBuilder;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public event Action Completed;

        public Mp3PackSellingState State
        {
            get { return _stateMachine.CurrentState; }
        }

        /// <summary>
        /// Casts the injected service, so this getter throws InvalidCastException if that service
        /// does not also implement IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService
        {
            get { return (IPackSaleUiServiceSpy)_packSaleUiService; }
        }

        /// <summary>
        /// Every PayPal opening creates a new payment session id, so retrying gives a separate
        /// session.
        /// </summary>
        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            _payPalPaymentSystem.Pay(paymentInfo);

            // Runs before ShoppingCartOpened is fired, so the analytics still read the state in
            // which the cart was opened when choosing the discount or regular label.
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            _stateMachine.Fire(Mp3PackStateMachineTrigger.ShoppingCartOpened);
        }

        /// <summary>
        /// Unlike the PayPal path, no trigger is fired here; the cart later drives the machine
        /// through the IStripeShoppingCartHandler methods below.
        /// </summary>
        private void StripeShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            SendAnalyticsOnStripeButtonClicked(offerAcceptedEventArgs);

            // The payment analytics sender may be absent, and in that case the session id is not
            // reported.
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            _stripeShoppingCartViewModel =
                _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);

            _packSaleUiService.ShowStripeShoppingCart(
                _stripeShoppingCartViewModel, this);
        }

        private void ReferalUrlOpening(object sender, KeyChangedEventArgs e)
        {
            // The key from the event args goes with the analytics event before the browser
            // navigation and the OpenedReferalUrl trigger.
            _analytics.HandleEvent(new GetFreeKeyButtonPressedEvent(e.Key));
            _referralSystemService.NavigateToReferralPage();

            _stateMachine.Fire(Mp3PackStateMachineTrigger.OpenedReferalUrl);
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            SendShowOfferEvent(PackType.Mp3Pack.ToString());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// When the display condition fails, HandleClose fires CloseClicked, so the machine moves
        /// on as if the user had closed the discount offer.
        /// </summary>
        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.Mp3Pack.ToString());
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
        /// Runs the license check inside the UI service's disabled key-enter context; the lambda
        /// assigns the captured local, so if the action is not run synchronously the result passed
        /// on below is still null.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult keyValidationResult = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
                keyValidationResult = _licenseChecker.CheckKey(e.Key, true));

            // The same validation result goes first to the reactivation service and then to the
            // UI.
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Activates the pack and reports the activation when a statistics sender exists, fires
        /// SuccessDialogShow, and only then closes the enter-key window.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _mp3Pack.Activate(e.Key);

            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);

            _stateMachine.Fire(Mp3PackStateMachineTrigger.SuccessDialogShow);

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
        /// For an installed pack, the current license key is passed with the trigger so that the
        /// installed-key view can show it; otherwise the flow begins at the offer.
        /// </summary>
        public void Start()
        {
            if (_mp3Pack.IsInstalled)
            {
                _stateMachine.Fire(
                    Mp3PackStateMachineTrigger.EnterKeyInstalledShow,
                    _mp3Pack.GetLicense().Key);
            }
            else
            {
                _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferShow);
            }
        }

        public void HandleClose()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.CloseClicked);
        }

        /// <summary>
        /// These public handlers only fire triggers; whether a trigger is acted on depends on the
        /// state machine's current state.
        /// </summary>
        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        /// <summary>
        /// Fires the same trigger with the same offer as HandlePayWithPayPalButtonClicked below.
        /// </summary>
        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferStripeButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Reactivation bypasses the state machine: on success the pack is activated and the
        /// enter-key window is closed without firing any trigger, so no success dialog is requested
        /// here; on failure nothing happens.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _mp3Pack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);

                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, key);
        }

        /// <summary>
        /// packName is the enum name from PackType, while the ShowPackOfferEvent receives a fixed
        /// display label.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Mp3 Pack", false));
            _offerAnalyticsSender.SendShowOfferEvent(packName);
        }

        /// <summary>
        /// Sends three events: the generic offer event with the discount label, a form event
        /// carrying the wizard session id, and the discount-specific sender's event.
        /// </summary>
        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Mp3 Pack", false));
            _analytics.HandleEvent(new GiraffeMp3PackShowFormEvent(_wizardSessionId));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
        }

        /// <summary>
        /// The discount branch depends on the machine being in OpenPayPalShoppingCartFromDiscount;
        /// any other state counts as the regular offer.
        /// </summary>
        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            if (State == Mp3PackSellingState.OpenPayPalShoppingCartFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeMp3PackPayPalClickEvent());

                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal");
            }
            else
            {
                // Only ForOneYear and WithLifeTimeSubscription get a type-specific click event;
                // other offer types still get the pay-selected event and the generic click event.
                if (offerAcceptedEventArgs.Offer.Type == OfferType.ForOneYear)
                {
                    _analytics.HandleEvent(new Mp3PackPayPalOneYearClickEvent());
                }
                else if (offerAcceptedEventArgs.Offer.Type == OfferType.WithLifeTimeSubscription)
                {
                    _analytics.HandleEvent(new Mp3PackPayPalUnlimitedClickEvent());
                }

                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal");
            }

            // The State check is repeated to pick the label; for a one-year discount offer this
            // yields ClickPaymentButtonEvent("Giraffe Mp3 Pack", "PP", "ForOneYear").
            var clickPaymentButtonEvent = State == Mp3PackSellingState.OpenPayPalShoppingCartFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Mp3 Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Mp3 Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        /// <summary>
        /// The machine can raise the close event before any Stripe cart was created, so the null
        /// check prevents passing a null view model to the UI service.
        /// </summary>
        private void StateMachineOnCloseStripeShoppingCart(object sender, EventArgs e)
        {
            if (_stripeShoppingCartViewModel == null)
                return;

            _packSaleUiService.CloseStripeShoppingCart(_stripeShoppingCartViewModel);
        }

        /// <summary>
        /// The Stripe discount flow is detected by StripeShoppingCartFromDiscount, a different
        /// state from the one the PayPal branch checks.
        /// </summary>
        private void SendAnalyticsOnStripeButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Logs the cart opening under the offer's product name, and the click event below then
            // takes its label from the current state.
            _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));

            var clickPaymentButtonEvent = State == Mp3PackSellingState.StripeShoppingCartFromDiscount
                ? new ClickPaymentButtonEvent(
                    "Giraffe Mp3 Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Mp3 Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        public void HandlePayWithPayPalButtonClicked(IOffer offer)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        /// <summary>
        /// These explicit interface implementations can be reached only through
        /// IStripeShoppingCartHandler; each one forwards a cart outcome to the machine as a
        /// trigger, with the payment info when there is any.
        /// </summary>
        void IStripeShoppingCartHandler.HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.PaymentProcessSuccessful, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.PayClicked, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePaymentProcessFail()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.PaymentProcessFail);
        }

        void IStripeShoppingCartHandler.HandleCardPreCheckFail()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.CardPreCheckFail);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabOpened(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.PayPalTabOpened, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabClosed()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.PayPalTabClosed);
        }

        /// <summary>
        /// Sent when the machine raises its pay-clicked event after the PayClicked trigger; the
        /// label follows the same discount-state rule as the Stripe click event.
        /// </summary>
        private void StripeShoppingCartPayButtonClicked(object sender, PayButtonClickedEventArgs e)
        {
            var payButtonClick = State == Mp3PackSellingState.StripeShoppingCartFromDiscount
                ? new Analytics.Events.ShoppingCartEvents.PayButtonClick(
                    "Giraffe Mp3 Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString())
                : new Analytics.Events.ShoppingCartEvents.PayButtonClick("Mp3 Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString());

            _analytics.HandleEvent(payButtonClick);
        }

        /// <summary>
        /// The success analytics use the offer type from the payment info carried in the event args
        /// rather than any field stored in the wizard.
        /// </summary>
        private void StripeShoppingCartPaymentProcessSuccessful(object sender, SuccessfulPaymentEventArgs e)
        {
            var successfulPayment = State == Mp3PackSellingState.StripeShoppingCartFromDiscount
                ? new Analytics.Events.ShoppingCartEvents.SuccessfulPayment(
                    "Giraffe Mp3 Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString())
                : new Analytics.Events.ShoppingCartEvents.SuccessfulPayment("Mp3 Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString());

            _analytics.HandleEvent(successfulPayment);
        }

        /// <summary>
        /// PayPal opened from inside the Stripe cart counts as the discount flow only in
        /// OpenPayPalTabFromDiscount, a third state, separate from both the Stripe and PayPal cart
        /// states.
        /// </summary>
        private void PayPalTabOpened(object sender, PayPalOpenedEventArgs e)
        {
            var payPalOpened = State == Mp3PackSellingState.OpenPayPalTabFromDiscount
                ? new Analytics.Events.ShoppingCartEvents.PayPalOpened(
                    "Giraffe Mp3 Pack", e.PaymentInfo.Offer.Type.ToString())
                : new Analytics.Events.ShoppingCartEvents.PayPalOpened("Mp3 Pack", e.PaymentInfo.Offer.Type.ToString());

            _analytics.HandleEvent(payPalOpened);
        }
    }
}
