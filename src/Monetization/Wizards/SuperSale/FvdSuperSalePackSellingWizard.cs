/*
 * Drives the Super Sale pack sale through a state machine. Public Handle methods turn view-model
 * callbacks into triggers, often passing the offer or key as the trigger's parameter, and the
 * constructor wires the machine's events to the private handlers. Some handlers fire a follow-up
 * trigger themselves: UrlOpened after a payment page is requested, and SuccessDialogShow after
 * activation. Two steps bypass the machine's events: key reactivation, which works directly on the
 * pack, and the referral page, which is opened between two triggers.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.SuperSale;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.SuperSale;

namespace Monetization.Wizards.SuperSale
{
    /// <summary>
    /// Runs the Super Sale pack purchase flow with payment pages opened by URL. UI callbacks arrive
    /// through the handler interfaces and only fire triggers on the state machine; the state
    /// machine then raises events that the private handlers below turn into UI calls, payments and
    /// analytics.
    /// </summary>
    public class FvdSuperSalePackSellingWizard
        : IFvdSuperSalePackSellingWizard
        , ISuperSalePackSellingWizardSpy
    {
        private readonly IFvdSuperSalePackStateMachine _fvdSuperSalePackStateMachine;
        private readonly IPack _superSalePack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IFvdSuperSalePackUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        /// <summary>
        /// One id for the life of the wizard, sent with every offer-show event, so all shows from
        /// this wizard carry the same id. Payment ids, by contrast, are new for each attempt.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        public FvdSuperSalePackSellingWizard(IPack superSalePack,
            ILicenseChecker licenseChecker,
            IFvdSuperSalePackStateMachine fvdSuperSalePackStateMachine,
            IFvdSuperSalePackUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker,
            IReactivateKeyService reactivateKeyService,
            IReferralSystemService referralSystemService,
            IOfferAnalyticsSender offerAnalyticsSender)
        {
            _fvdSuperSalePackStateMachine = fvdSuperSalePackStateMachine;
            _superSalePack = superSalePack;
            _licenseChecker = licenseChecker;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _offerAnalyticsSender = offerAnalyticsSender;

            // The wizard is passed for both view models, so callbacks from either land in the
            // Handle methods below. This happens before the machine's events are subscribed.
            _packSaleUiService.InitializeViewModels(this, this);

            // Each subscription maps one machine event to a handler below. None is removed in this
            // class.
            _fvdSuperSalePackStateMachine.OfferShow += ShowOffer;
            _fvdSuperSalePackStateMachine.EnterKeyShow += KeyEnter;
            _fvdSuperSalePackStateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _fvdSuperSalePackStateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _fvdSuperSalePackStateMachine.EnterKeyTyping += KeyEnterTyping;
            _fvdSuperSalePackStateMachine.EnterKeyAccept += KeyEnterAccept;
            _fvdSuperSalePackStateMachine.SuccessDialog += ShowSuccessDialog;
            _fvdSuperSalePackStateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The lambda reads the wizard's own Completed at raise time, so subscribers added
            // after construction are still called.
            _fvdSuperSalePackStateMachine.Completed += () => { Completed?.Invoke(); };
        }

        public event Action Completed;

        /// <summary>
        /// Read from the machine on each access, so it reflects transitions fired by handlers
        /// earlier in the same call.
        /// </summary>
        public FvdSuperSalePackSellingState State { get { return _fvdSuperSalePackStateMachine.CurrentState; } }

        /// <summary>
        /// Throws InvalidCastException unless the UI service also implements
        /// ISuperSalePackUiServiceSpy.
        /// </summary>
        public ISuperSalePackUiServiceSpy PackSaleUiService { get { return (ISuperSalePackUiServiceSpy)_packSaleUiService; } }

        /// <summary>
        /// An installed pack goes straight to the installed-key screen with its current licence
        /// key. Otherwise the offer is shown.
        /// </summary>
        public void Start()
        {
            if (_superSalePack.IsInstalled)
            {
                // The pack's stored key is sent with the trigger so the installed-key screen can
                // show it.
                _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.EnterKeyInstalledShow, _superSalePack.GetLicense().Key);
                // Returning here keeps OfferShow from firing as well.
                return;
            }

            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.OfferShow);
        }

        public void HandleClose()
        {
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            // The chosen offer is sent with the trigger. The PayPal and card buttons differ only
            // in the trigger they fire.
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            // Every key change fires a trigger. The check itself happens in KeyEnterTyping, which
            // is wired to the machine's EnterKeyTyping event.
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.EnterKeyGetKey);
        }

        public void HandleReactivateKeyLink(string key)
        {
            // Fires no trigger, so State does not change. On success it activates, reports and
            // closes the key window, much as KeyEnterAccept does but with no success dialog. A
            // failed reactivation does nothing.
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _superSalePack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        /// <summary>
        /// The machine raises no event for the referral step, so the page is opened here, between
        /// the two triggers.
        /// </summary>
        public void HandleGetFreeKeyLink(string key)
        {
            // Order matters: the machine enters its referral step, the press is logged with the
            // key typed so far, the page opens, and only then is OpenedReferalUrl fired.
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.EnterKeyGetFreeKey, key);
            _analytics.HandleEvent(new GetFreeKeyButtonPressedEvent(key));
            _referralSystemService.NavigateToReferralPage();
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.OpenedReferalUrl);
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            // Two analytics channels record the same show. One is tagged with the session id, the
            // other with the pack type's enum name and a null second argument.
            _analytics.HandleEvent(new SuperSalePackShowOfferEvent(_wizardSessionId));
            _offerAnalyticsSender.SendShowOfferEvent(PackType.SuperSale.ToString(), null);
            _packSaleUiService.ShowOffer();
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // A new payment id for each button press, so a second attempt gets an id of its own.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            _analytics.HandleEvent(new SuperSalePaymentButtonClickEvent("paypal"));
            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            // Fired from inside the machine's own event, after the page has been requested and
            // both analytics calls have been made.
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // In-app checkout when compatible, else the browser one, both with the same
            // PaymentInfo. Analytics says fastspring either way.
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            _analytics.HandleEvent(new SuperSalePaymentButtonClickEvent("fastspring"));
            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring", null);
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.UrlOpened);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // Stays null until the lambda runs. The check happens inside the UI service's
            // disabled-key-entry context, and the result is used after that call returns.
            KeyValidationResult keyValidationResult = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => keyValidationResult = _licenseChecker.CheckKey(e.Key, true));
            // The reactivation service sees the result before the view does.
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // The pack takes the key before statistics are sent. The sender field may be null, in
            // which case nothing is reported.
            _superSalePack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            // The success trigger fires while the key window is still open; the window closes only
            // afterwards.
            _fvdSuperSalePackStateMachine.Fire(FvdSuperSalePackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            // Shows the key the event carries rather than reading the pack's licence again.
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }
    }
}
