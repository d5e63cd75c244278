using Analytics;
using Analytics.Events;
using Common.DravotoDialogs;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;

namespace Monetization.Wizards
{
    /// <summary>
    /// Shows the key activation window on its own, with no offer or payment. Key edits are checked
    /// as they come, and an accepted or reactivated key activates the pack.
    /// </summary>
    public class AlreadyHaveKeyWizard : IAlreadyHaveKeyWizard, IAlreadyHaveKeyWizardSpy
    {
        private readonly IPack _pack;
        private readonly IAlreadyHaveKeyUiService _alreadyHaveKeyUiService;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IAnalytics _analytics;
        private readonly IApplicationShortNameProvider _applicationShortNameProvider;

        public AlreadyHaveKeyWizard(IPack pack, IAlreadyHaveKeyUiService alreadyHaveKeyUiService, IAlreadyHaveKeyTextProvider textProvider,
            ILicenseChecker licenseChecker, IReactivateKeyService reactivateKeyService, IKeyActivationStatisticsSender keyActivationStatisticsSender,
            INotifyDialogShower dialogShower, IAnalytics analytics, IApplicationShortNameProvider applicationShortNameProvider)
        {
            _pack = pack;
            _alreadyHaveKeyUiService = alreadyHaveKeyUiService;
            _licenseChecker = licenseChecker;
            _reactivateKeyService = reactivateKeyService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _dialogShower = dialogShower;
            _analytics = analytics;
            _applicationShortNameProvider = applicationShortNameProvider;

            // The window's key edits, accept, reactivate and cancel come back to this wizard.
            _alreadyHaveKeyUiService.InitializeViewModel(textProvider, this);
        }

        /// <summary>
        /// The UI service must also implement IAlreadyHaveKeyUiServiceSpy, or this getter throws
        /// InvalidCastException.
        /// </summary>
        public IAlreadyHaveKeyUiServiceSpy AlreadyHaveKeyUiService => (IAlreadyHaveKeyUiServiceSpy)_alreadyHaveKeyUiService;

        public void Start()
        {
            _alreadyHaveKeyUiService.ShowEnterKey();
        }

        public void HandleKeyChanged(string key)
        {
            KeyValidationResult result = _licenseChecker.CheckKey(key, true);
            // The reactivation service sees the validation result before the window shows it.
            _reactivateKeyService.HandleKeyValidationResult(result);
            _alreadyHaveKeyUiService.ApplyKeyValidationResult(result);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            ActivateKey(key);
            _dialogShower.Show();
        }

        public void HandleCancel()
        {
            _analytics.HandleEvent(new CommonActivationWindowClosedEvent(_applicationShortNameProvider.GetApplicationShortName()));
            _alreadyHaveKeyUiService.CloseEnterKey();
        }

        /// <summary>
        /// A failed reactivation changes nothing and the window stays open. On success the pack is
        /// activated as on accept, but no success dialog follows.
        /// </summary>
        public void HandleReactivateKey(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                ActivateKey(key);
            }
        }

        private void ActivateKey(string key)
        {
            _pack.Activate(key);
            _keyActivationStatisticsSender?.SendKeyActivation(key);
            _analytics.HandleEvent(new LicenseKeyActivatedInCommonActivationWindowEvent(_applicationShortNameProvider.GetApplicationShortName()));
            _alreadyHaveKeyUiService.CloseEnterKey();
        }
    }
}
