/*
 * Turns one offer into an activated key in a single pass. Start picks a payment path, reports the
 * choice and opens the key window. From then on, the window calls back into the Handle methods
 * below through the spy registered in the constructor. Typing validates the key, accepting and a
 * successful reactivation both go through Activate, and cancel only closes the window.
 */
using System;
using Common.DravotoDialogs;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;

namespace Monetization.Wizards
{
    /// <summary>
    /// Sells a single offer without an offer screen: Start opens the FastSpring checkout for it at
    /// once and then shows the already-have-key window, where the bought key is entered. There is
    /// no state machine; the key window's callbacks do the work directly.
    /// </summary>
    public class OneClickToCheckoutSellingWizard : IOneClickToCheckoutSellingWizard, IAlreadyHaveKeyWizardSpy
    {
        private readonly IPack _pack;
        private readonly IOffer _offer;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IAlreadyHaveKeyUiService _alreadyHaveKeyUiService;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;

        public OneClickToCheckoutSellingWizard(IPack pack,
                                               IOffer offer,
                                               IPaymentSystem fastSpringPaymentSystem,
                                               IPaymentSystem inAppFastSpringPaymentSystem,
                                               ICompatibilityChecker inAppCompatibilityChecker,
                                               IAlreadyHaveKeyUiService alreadyHaveKeyUiService,
                                               IAlreadyHaveKeyTextProvider alreadyHaveKeyTextProvider,
                                               ILicenseChecker licenseChecker,
                                               IReactivateKeyService reactivateKeyService,
                                               IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                               INotifyDialogShower dialogShower,
                                               IOfferAnalyticsSender offerAnalyticsSender)
        {
            _pack = pack;
            _offer = offer;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _alreadyHaveKeyUiService = alreadyHaveKeyUiService;
            _licenseChecker = licenseChecker;
            _reactivateKeyService = reactivateKeyService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _dialogShower = dialogShower;
            _offerAnalyticsSender = offerAnalyticsSender;

            // Runs last, after every field is set, because it hands this instance to the UI
            // service as the target of its callbacks. The text provider is used only here and is
            // not kept.
            _alreadyHaveKeyUiService.InitializeViewModel(alreadyHaveKeyTextProvider, this);
        }

        /// <summary>
        /// Raised by key accept, by cancel and by a successful reactivation, each time after the
        /// key window has been closed.
        /// </summary>
        public event Action Completed;

        /// <summary>
        /// Throws InvalidCastException unless the UI service also implements
        /// IAlreadyHaveKeyUiServiceSpy.
        /// </summary>
        public IAlreadyHaveKeyUiServiceSpy AlreadyHaveKeyUiService => (IAlreadyHaveKeyUiServiceSpy)_alreadyHaveKeyUiService;

        /// <summary>
        /// Pays through the in-app FastSpring system when it can run here, else through the
        /// browser one, then waits for the key in the already-have-key window.
        /// </summary>
        public void Start()
        {
            // A fresh id on every call, so starting twice gives two PaymentInfo values with
            // different ids.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), _offer);
            // Checked on each Start and not cached. Both payment systems receive the same
            // PaymentInfo.
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            // Analytics names the method fastspring on both branches, so the report does not tell
            // in-app checkout from browser checkout.
            _offerAnalyticsSender.SendPaySelectedEvent(_offer, "fastspring");
            // Opened only after Pay and the analytics event, whichever payment path was taken.
            _alreadyHaveKeyUiService.ShowEnterKey();
        }

        public void HandleKeyChanged(string key)
        {
            // True marks the check as one made while typing. The same result goes first to the
            // reactivation service, then to the window.
            KeyValidationResult keyValidationResult = _licenseChecker.CheckKey(key, true);
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _alreadyHaveKeyUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            // Activate closes the key window before the notify dialog shows, and Completed is
            // raised last.
            Activate(key);
            _dialogShower.Show();
            Completed?.Invoke();
        }

        public void HandleCancel()
        {
            // Nothing is activated or reported on cancel.
            _alreadyHaveKeyUiService.CloseEnterKey();
            Completed?.Invoke();
        }

        /// <summary>
        /// A failed reactivation changes nothing and the window stays open.
        /// </summary>
        public void HandleReactivateKey(string key)
        {
            // Unlike key accept, success here shows no notify dialog.
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                Activate(key);
                Completed?.Invoke();
            }
        }

        /// <summary>
        /// Shared by key accept and reactivation. Statistics are skipped when no sender was given,
        /// since the field may be null. The window closes only after the pack has taken the key.
        /// </summary>
        private void Activate(string key)
        {
            _pack.Activate(key);
            _keyActivationStatisticsSender?.SendKeyActivation(key);
            _alreadyHaveKeyUiService.CloseEnterKey();
        }
    }
}
