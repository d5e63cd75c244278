/*
 * Runs the mega pack selling flow by joining the sale UI to a state machine. The UI reports user
 * actions through the handler interface methods, and each of these only fires a trigger on the
 * state machine. The constructor subscribes private handlers to the state machine's events, and
 * those handlers turn each state into UI calls, payments, key checks, key activation and
 * analytics. Start picks the first trigger from whether the pack is already installed. The
 * wizard's session id and purchase form source are shared by all the analytics helpers, so every
 * event from one wizard instance carries the same id and source.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Experiments.Tools;
using Common.Features;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;

namespace Monetization.Wizards.Mega
{
    public class MegaPackEverywhereSellingWizard : IMegaPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
    {
        private readonly IPack _megaPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IMegaPackEverywhereStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;
        private readonly MegaPackPurchaseFormSource _purchaseFormSource;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        /// <summary>
        /// Created once per wizard instance and stamped on the wizard-specific analytics events, so
        /// all events from one run of the flow share it.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        /// <summary>
        /// Direct cast, so reading it throws InvalidCastException if the injected UI service does
        /// not also implement the spy interface.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

        public MegaPackEverywhereSellingWizard(IPack megaPack, ILicenseChecker licenseChecker, IMegaPackEverywhereStateMachine stateMachine, IPackSaleUiService packSaleUiService, 
            IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem, ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService, 
            IBusinessFeature giraffeDisplayCondition, IOfferAnalyticsSender offerAnalyticsSender, IExtendablePaymentParametersBuilder paymentParametersBuilder, 
            MegaPackPurchaseFormSource purchaseFormSource, IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _megaPack = megaPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;

            // The wizard passes itself for both arguments, so the view models report user actions
            // back through the handler interface methods below.
            _packSaleUiService.InitializeViewModels(this, this);
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // Forwards the state machine's completion to this class's own Completed event; the
            // null-conditional call means a completion with no subscribers does nothing.
            _stateMachine.Completed += () => Completed?.Invoke();

            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _offerAnalyticsSender = offerAnalyticsSender;
            _paymentParametersBuilder = paymentParametersBuilder;
            _purchaseFormSource = purchaseFormSource;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }

        public MegaPackEverywhereSellingState State => _stateMachine.CurrentState;

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }
        
        /// <summary>
        /// Runs when a typed key is accepted: the pack is activated with it and its statistics are
        /// sent before the success trigger is fired, and the enter-key window is closed only after
        /// that trigger. The statistics sender may be null and is then skipped.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _megaPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.SuccessDialogShow);

            _packSaleUiService.CloseEnterKey();
        }
        
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // The result is assigned inside the lambda and read after the call returns, so it
            // holds the checker's answer only if the UI service has run the action by then;
            // otherwise null is passed on to both consumers.
            KeyValidationResult result = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => result = _licenseChecker.CheckKey(e.Key, true));
            _reactivateKeyService.HandleKeyValidationResult(result);
            _packSaleUiService.ApplyKeyValidationResult(result);
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // A fresh Guid per click gives every payment attempt its own id, even when the same
            // offer is chosen twice.
            PaymentInfo paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
            // Fired after the payment call and the analytics, so the state machine leaves the
            // URL-opening state only once both are done.
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.UrlOpened);
        }


        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            PaymentInfo paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // Chooses the in-app FastSpring payment system when the compatibility check passes;
            // otherwise the regular FastSpring payment system handles the same payment info.
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }
            
            SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs);
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.UrlOpened);
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            // The purchase form source is set on the payment parameters builder before the offer
            // is shown, so payments started from this offer carry it.
            SetAdditionalParameterToPaymentAnalyticsData();
            SendShowOfferEvent(PackType.MegaForSystem.ToString());
            _packSaleUiService.ShowOffer();
        }

        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            // When the display condition does not apply, no discount offer is shown and the flow
            // is closed exactly as if the user had clicked close.
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.MegaForSystem.ToString());
                _packSaleUiService.ShowDiscountOffer();
            }
            else
            {
                HandleClose();
            }
        }

        /// <summary>
        /// Public entry with the same effect as the explicit ICloseHandler version;
        /// ShowDiscountOffer also uses it to end the flow.
        /// </summary>
        public void HandleClose()
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.CloseClicked);
        }

        public void Start()
        {
            // An installed pack goes straight to the installed-key screen with its current license
            // key; otherwise the flow begins at the offer.
            if (_megaPack.IsInstalled)
            {
                _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyInstalledShow, _megaPack.GetLicense().Key);
            }
            else
            {
                _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferShow);
            }
        }

        /// <summary>
        /// Raised only when the state machine reports completion.
        /// </summary>
        public event Action Completed;

        /// <summary>
        /// The interface handlers below do no work themselves; they translate UI actions into
        /// triggers, passing the offer or key as the trigger argument where there is one.
        /// </summary>
        void IOfferResultHandler.HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        void IOfferResultHandler.HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        void IOfferResultHandler.HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        void ICloseHandler.HandleClose()
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.CloseClicked);
        }

        void IEnterKeyResultHandler.HandleKeyChanged(string key)
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping, key);
        }

        void IEnterKeyResultHandler.HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept, key);
        }

        void IEnterKeyResultHandler.HandleGetKeyLink()
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Activation, statistics and closing the enter-key window happen only when reactivation
        /// succeeds; a failed reactivation leaves the UI as it is. Unlike KeyEnterAccept, this path
        /// fires no trigger on the state machine.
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
            // Always throws, so this wizard cannot handle the get-free-key action.
            throw new NotSupportedException();
        }

        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Mega Pack", false));
            IEvent purchaseFormSourceEvent;
            // Menu and ads sources get their own wizard-shown event; any other source, including
            // values added later, falls back to the generic event.
            switch (_purchaseFormSource)
            {
                case MegaPackPurchaseFormSource.FromMenu:
                    purchaseFormSourceEvent = new MegaPackShowWizardFromMenuEvent(_wizardSessionId);
                    break;
                case MegaPackPurchaseFormSource.FromAds:
                    purchaseFormSourceEvent = new MegaPackShowWizardFromAdsEvent(_wizardSessionId);
                    break;
                default:
                    purchaseFormSourceEvent = new MegaPackShowWizardEvent(_wizardSessionId);
                    break;
            }
            _analytics.HandleEvent(purchaseFormSourceEvent);
            // Besides the wizard-specific event, the show is also reported through the offer
            // sender with the source as its analytics string.
            _offerAnalyticsSender.SendShowOfferEvent(packName, _purchaseFormSource.ToAnalyticsString());
        }

        private void SendShowDiscountOfferEvent(string packName)
        {
            // Uses the same show-offer event type as the regular offer but under a different pack
            // label, so the two offers can be told apart.
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Mega Pack", false));
            _analytics.HandleEvent(new GiraffeGoldPackShowFormEvent(_wizardSessionId));
            // No source string is passed for the discount offer, unlike SendShowOfferEvent.
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName, null);
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Only subscription and perpetual offers get a button-specific event; any other offer
            // type skips the switch but still sends the two general events below.
            switch (offerAcceptedEventArgs.Offer.Type)
            {
                case OfferType.Subscription:
                    _analytics.HandleEvent(new MegaPackPayPalOneYearClickEvent(_wizardSessionId));
                    break;
                case OfferType.Perpetual:
                    _analytics.HandleEvent(new MegaPackPayPalUnlimitedClickEvent(_wizardSessionId));
                    break;
            }

            // The payment system is given as a short code here and as a full name in the offer
            // sender call, with the offer type's enum name as the last field.
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Mega Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()));
            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", _purchaseFormSource.ToAnalyticsString());
        }

        private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Mirrors the PayPal analytics with FastSpring events and codes; the in-app and
            // regular FastSpring paths are reported the same way.
            switch (offerAcceptedEventArgs.Offer.Type)
            {
                case OfferType.Subscription:
                    _analytics.HandleEvent(new MegaPackFastSpringOneYearClickEvent(_wizardSessionId));
                    break;
                case OfferType.Perpetual:
                    _analytics.HandleEvent(new MegaPackFastSpringUnlimitedClickEvent(_wizardSessionId));
                    break;
            }

            _analytics.HandleEvent(new ClickPaymentButtonEvent("Mega Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString()));
            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring", _purchaseFormSource.ToAnalyticsString());
        }

        private void SetAdditionalParameterToPaymentAnalyticsData()
        {
            // Stores the purchase form source under a fixed parameter name in the shared builder,
            // so later payment parameters built from it include where the wizard was opened from.
            _paymentParametersBuilder.SetAdditionalParameter("fvc_mega_pack_from", _purchaseFormSource.ToAnalyticsString());
        }
    }
}
