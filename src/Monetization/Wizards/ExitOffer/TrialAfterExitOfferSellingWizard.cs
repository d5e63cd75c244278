/*
 * Runs a card-only exit offer sale using the same state machine pattern: the Handle methods fire
 * triggers, and the subscribed handlers show screens, start payments and activate keys. It sends
 * no analytics events and has no PayPal route, so PayPal clicks and free-key requests are ignored.
 * Start fires the opening trigger only while the pack is not installed.
 */
using System;
using Analytics;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.ExitOffer
{
    /// <summary>
    /// The attribute ties this class to TrialAfterExitOfferSplitTest.
    /// </summary>
    [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
    public class TrialAfterExitOfferSellingWizard : IPackThroughExitOfferSellingWizard, IOfferResultHandler,
        ICloseHandler, IEnterKeyResultHandler
    {
        private readonly IPack _sellingPack;
        private readonly IAnalytics _analytics;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IExitOfferSaleStateMachine _stateMachine;
        private readonly IExitOfferSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;

        public TrialAfterExitOfferSellingWizard(IPack sellingPack, IAnalytics analytics,
            ILicenseChecker licenseChecker, IExitOfferSaleStateMachine stateMachine,
            IExitOfferSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService)
        {
            _sellingPack = sellingPack;
            _analytics = analytics;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;

            // The wizard is passed for both arguments as the handler the view models call back
            // into. This happens before the machine events are subscribed.
            _packSaleUiService.InitializeViewModels(this, this);

            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            // UrlPayPalOpening is not subscribed here, so nothing in this class reacts if the
            // machine raises it.
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The lambdas read Completed and OfferDeclined when the machine raises them, so
            // handlers added after construction are still called.
            _stateMachine.Completed += () =>
            {
                Completed?.Invoke();
            };
            _stateMachine.OfferDeclined += () =>
            {
                OfferDeclined?.Invoke();
            };

            _reactivateKeyService = reactivateKeyService;
        }

        public event Action Completed;
        public event Action OfferDeclined;
        /// <summary>
        /// Raised only from the FastSpring route, because no PayPal payment is started here.
        /// </summary>
        public event Action OfferAccepted;

        public ExitOfferSellingState State => _stateMachine.CurrentState;

        /// <summary>
        /// Fires CloseClicked without sending any analytics event.
        /// </summary>
        public void HandleClose()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        /// <summary>
        /// PayPal clicks fire no trigger, so the machine stays in its current state.
        /// </summary>
        public void HandlePayWithPayPal(IOffer offer)
        {
            // not supported
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Reactivation bypasses the state machine. On success it activates the pack, reports the
        /// activation and closes the key dialog directly, and no success-dialog trigger is fired.
        /// On failure it returns at once.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (!_reactivateKeyService.TryReactivateKey(key))
            {
                return;
            }

            _sellingPack.Activate(key);
            _keyActivationStatisticsSender?.SendKeyActivation(key);
            _packSaleUiService.CloseEnterKey();
        }

        /// <summary>
        /// Calls are ignored without an exception, so any caller can invoke this safely.
        /// </summary>
        public void HandleGetFreeKeyLink(string key)
        {
            // not supported
        }

        /// <summary>
        /// When the pack is already installed, no trigger is fired and no offer is shown.
        /// </summary>
        public void Start()
        {
            if (_sellingPack.IsInstalled)
            {
                return;
            }

            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferShow);
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            _packSaleUiService.ShowOffer();
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        /// <summary>
        /// OfferAccepted is raised before paying, and each attempt gets a new Guid in its
        /// PaymentInfo. UrlOpened is fired only after the payment call returns.
        /// </summary>
        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            OfferAccepted?.Invoke();

            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            UrlFastspringOpeningInternal(paymentInfo);

            _stateMachine.Fire(ExitOfferStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// Uses the in-app FastSpring system when the checker reports compatible and the regular
        /// FastSpring system otherwise.
        /// </summary>
        private void UrlFastspringOpeningInternal(PaymentInfo paymentInfo)
        {
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }
        }

        /// <summary>
        /// Each key change is validated. The result goes to the reactivate service before the UI,
        /// so both work from the same validation result.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            var validationResult = _licenseChecker.CheckKey(e.Key, true);

            _reactivateKeyService.HandleKeyValidationResult(validationResult);

            _packSaleUiService.ApplyKeyValidationResult(validationResult);
        }

        /// <summary>
        /// The key is activated exactly as given, with no validation here. Statistics are sent only
        /// when a sender was injected, and the success trigger is fired before the enter-key screen
        /// closes.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _sellingPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(ExitOfferStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        /// <summary>
        /// Shows the installed-key screen with the key taken from the event args.
        /// </summary>
        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }
    }
}
