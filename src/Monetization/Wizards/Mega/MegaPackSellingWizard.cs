/*
 * Drives the mega pack purchase and key-entry flow. It turns UI callbacks into state machine
 * triggers and reacts to the state machine's events with UI, payment and analytics calls. The
 * handler interface members only call Fire on the state machine. The private handlers subscribed
 * in the constructor do the actual work: opening PayPal, building the Stripe cart view model,
 * checking keys and activating the pack. Start chooses the first trigger depending on whether the
 * pack is already installed. The Stripe cart view model is kept from opening until closing, and
 * one session Guid tags this wizard's show and PayPal click events for the object's lifetime.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.ShoppingCartEvents;
using Common.Experiments.Tools;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.ViewModels;

namespace Monetization.Wizards.Mega
{
    /// <summary>
    /// The wizard implements the offer, close, key-entry and Stripe cart handler interfaces itself,
    /// so the view models and the cart all call back into this one object.
    /// </summary>
    public class MegaPackSellingWizard : IMegaPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler,
        IPackSellingWizardSpy, IStripeShoppingCartHandler
    {
        /// <summary>
        /// Pack that Start queries for installation and license, and that is activated with an
        /// accepted or reactivated key.
        /// </summary>
        private readonly IPack _megaPack;

        private readonly ILicenseChecker _licenseChecker;

        private readonly IMegaPackStateMachine _stateMachine;

        private readonly IPackSaleUiService _packSaleUiService;

        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;

        private readonly IAnalytics _analytics;

        private readonly IPaymentSystem _payPalPaymentSystem;

        private readonly IReactivateKeyService _reactivateKeyService;

        private readonly IOfferAnalyticsSender _offerAnalyticsSender;

        private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;

        private readonly MegaPackPurchaseFormSource _purchaseFormSource;

        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;

        /// <summary>
        /// Assigned each time the Stripe cart opens and null until then, which is why the close
        /// handler checks it before asking the UI service to close the cart.
        /// </summary>
        private IStripeShoppingCartViewModel _stripeShoppingCartViewModel;

        /// <summary>
        /// Created once per wizard instance, so every wizard-show and PayPal click event sent by
        /// this wizard carries the same id.
        /// </summary>
        private readonly System.Guid _wizardSessionId = Guid.NewGuid();

        private IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        /// <summary>
        /// Exposes the UI service through its spy interface; the cast succeeds only when the
        /// injected service also implements IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService
        {
            get { return (IPackSaleUiServiceSpy)_packSaleUiService; }
        }

        public MegaPackSellingWizard(IPack megaPack,
                                     ILicenseChecker licenseChecker,
                                     IMegaPackStateMachine stateMachine,
                                     IPackSaleUiService packSaleUiService,
                                     IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                     IAnalytics analytics,
                                     IPaymentSystem payPalPaymentSystem,
                                     IReactivateKeyService reactivateKeyService,
                                     IOfferAnalyticsSender offerAnalyticsSender,
                                     IExtendablePaymentParametersBuilder paymentParametersBuilder,
                                     MegaPackPurchaseFormSource purchaseFormSource,
                                     IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
                                     IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _megaPack = megaPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;

            // The wizard is passed for both handler parameters, so actions in the view models come
            // back to the explicit interface members further down, which turn them into triggers.
            _packSaleUiService.InitializeViewModels(this, this);
            // The UI work lives in these event handlers, which run when the machine raises the
            // matching event, not in the interface members that fire triggers.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
            _stateMachine.StripeShoppingCartOpening += StripeShoppingCartOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.CloseStripeShoppingCart += StateMachineOnCloseStripeShoppingCart;
            _stateMachine.StripeShoppingCartPayButtonClicked += StripeShoppingCartPayButtonClicked;
            _stateMachine.StripeShoppingCartPaymentProcessSuccessful += StripeShoppingCartPaymentProcessSuccessful;
            _stateMachine.PayPalTabOpened += PayPalTabOpened;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // Forwarded through a lambda, so subscribers added to Completed after construction are
            // still notified; the null-conditional call does nothing when no one is subscribed.
            _stateMachine.Completed += () => Completed?.Invoke();

            _reactivateKeyService = reactivateKeyService;
            _offerAnalyticsSender = offerAnalyticsSender;
            _paymentParametersBuilder = paymentParametersBuilder;
            _purchaseFormSource = purchaseFormSource;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public MegaPackSellingState State
        {
            get { return _stateMachine.CurrentState; }
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        private void ShowSuccessDialog(object sender, System.EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void StateMachineOnCloseStripeShoppingCart(object sender, System.EventArgs e)
        {
            // Nothing to close if this wizard never opened a Stripe cart.
            if (_stripeShoppingCartViewModel == null)
            {
                return;
            }
            _packSaleUiService.CloseStripeShoppingCart(_stripeShoppingCartViewModel);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // The pack is activated first; the activation is then reported, the machine moves to
            // the success dialog, and the key window closes last.
            _megaPack.Activate(e.Key);
            // The statistics sender may be null, in which case activation still proceeds without
            // reporting.
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(MegaPackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // Starts as null and is filled inside the callback, so the two calls after it rely on
            // the UI service running that callback before returning.
            KeyValidationResult keyValidationResult = null;
            // The key is checked while the key-entry controls are disabled; the result goes to the
            // reactivation service first and to the UI second.
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(
                () => { keyValidationResult = _licenseChecker.CheckKey(e.Key, isMega: true); });
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // A new payment session id is made for every PayPal attempt, so each click produces a
            // separate payment.
            PaymentInfo paymentInfo = new PaymentInfo(System.Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
            // The machine is told the cart opened only after the payment was handed to PayPal and
            // the click was logged.
            _stateMachine.Fire(MegaPackStateMachineTrigger.ShoppingCartOpened);
        }

        private void StripeShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            PaymentInfo paymentInfo = new PaymentInfo(System.Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            SendAnalyticsOnStripeButtonClicked(offerAcceptedEventArgs);

            // The optional web payment sender gets the same session id as the cart view model
            // built next, which links the two records.
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            // Stored so the close handler can pass the same view model back to the UI service; the
            // cart reports its outcomes through this wizard's IStripeShoppingCartHandler members.
            _stripeShoppingCartViewModel = _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);
            _packSaleUiService.ShowStripeShoppingCart(_stripeShoppingCartViewModel, this);
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void ShowOffer(object sender, System.EventArgs e)
        {
            // The form source is written into the payment parameters before the offer is shown, so
            // any payment started from this offer carries the current source.
            SetAdditionalParameterToPaymentAnalyticsData();
            SendShowOfferEvent(PackType.Mega.ToString());
            _packSaleUiService.ShowOffer();
        }

        public void Start()
        {
            // An installed pack skips the offer and goes straight to the installed-key view with
            // the current license key; otherwise the offer is shown.
            if (_megaPack.IsInstalled)
            {
                _stateMachine.Fire(MegaPackStateMachineTrigger.EnterKeyInstalledShow, _megaPack.GetLicense().Key);
                return;
            }
            _stateMachine.Fire(MegaPackStateMachineTrigger.OfferShow);
        }

        public event System.Action Completed;

        private void SendAnalyticsOnStripeButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Mega Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString()));
        }

        /// <summary>
        /// This and the handler members below only translate user actions into triggers, passing
        /// the offer, payment info or key along as the trigger argument.
        /// </summary>
        void IOfferResultHandler.HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        /// <summary>
        /// Fires the same trigger with the offer as IOfferResultHandler.HandlePayWithPayPal does.
        /// </summary>
        public void HandlePayWithPayPalButtonClicked(IOffer offer)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        void IStripeShoppingCartHandler.HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.PaymentProcessSuccessful, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.PayClicked, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePaymentProcessFail()
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.PaymentProcessFail);
        }

        void IStripeShoppingCartHandler.HandleCardPreCheckFail()
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.CardPreCheckFail);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabOpened(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.PayPalTabOpened, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabClosed()
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.PayPalTabClosed);
        }

        void IOfferResultHandler.HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        void IOfferResultHandler.HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.OfferStripeButtonClicked, offer);
        }

        void ICloseHandler.HandleClose()
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.CloseClicked);
        }

        void IEnterKeyResultHandler.HandleKeyChanged(string key)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.EnterKeyTyping, key);
        }

        void IEnterKeyResultHandler.HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.EnterKeyAccept, key);
        }

        void IEnterKeyResultHandler.HandleGetKeyLink()
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Reactivation bypasses the state machine: on success the pack is activated and the key
        /// window is closed directly, with no success dialog; on failure nothing happens.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _megaPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        private void SendShowOfferEvent(string packName)
        {
            // A generic offer event is sent first, then one wizard-show event chosen by form
            // source; any source other than FromMenu and FromAds gets the plain
            // MegaPackShowWizardEvent.
            _analytics.HandleEvent(new ShowPackOfferEvent("Mega Pack", false));

            switch (_purchaseFormSource)
            {
                case MegaPackPurchaseFormSource.FromMenu:
                    _analytics.HandleEvent(new MegaPackShowWizardFromMenuEvent(_wizardSessionId));
                    break;
                case MegaPackPurchaseFormSource.FromAds:
                    _analytics.HandleEvent(new MegaPackShowWizardFromAdsEvent(_wizardSessionId));
                    break;
                default:
                    _analytics.HandleEvent(new MegaPackShowWizardEvent(_wizardSessionId));
                    break;
            }

            _offerAnalyticsSender.SendShowOfferEvent(packName, _purchaseFormSource.ToAnalyticsString());
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Only OneYear and Unlimited offers get a type-specific event; other types skip the
            // switch, but the click and pay-selected events below are sent for every offer.
            switch (offerAcceptedEventArgs.Offer.Type)
            {
                case OfferType.OneYear:
                    _analytics.HandleEvent(new MegaPackPayPalOneYearClickEvent(_wizardSessionId));
                    break;
                case OfferType.Unlimited:
                    _analytics.HandleEvent(new MegaPackPayPalUnlimitedClickEvent(_wizardSessionId));
                    break;
            }
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Mega Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()));
            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", _purchaseFormSource.ToAnalyticsString());
        }

        /// <summary>
        /// The value is rewritten every time the offer is shown.
        /// </summary>
        private void SetAdditionalParameterToPaymentAnalyticsData()
        {
            _paymentParametersBuilder.SetAdditionalParameter("fvc_mega_pack_from", _purchaseFormSource.ToAnalyticsString());
        }

        private void StripeShoppingCartPayButtonClicked(object sender, PayButtonClickedEventArgs e)
        {
            // This handler and the two after it only log analytics, each labeled with the offer
            // type taken from the event's payment info.
            _analytics.HandleEvent(new PayButtonClick("Mega Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString()));
        }
        private void StripeShoppingCartPaymentProcessSuccessful(object sender, SuccessfulPaymentEventArgs e)
        {
            _analytics.HandleEvent(new SuccessfulPayment("Mega Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString()));
        }

        private void PayPalTabOpened(object sender, PayPalOpenedEventArgs e)
        {
            _analytics.HandleEvent(new PayPalOpened("Mega Pack", e.PaymentInfo.Offer.Type.ToString()));
        }
    }
}
