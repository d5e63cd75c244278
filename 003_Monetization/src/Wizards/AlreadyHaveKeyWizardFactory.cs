using Analytics;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;

namespace Monetization.Wizards
{
    /// <summary>
    /// Builds the common activation window wizard. Each call gets its own UI service and text
    /// provider; the services held in the fields are shared.
    /// </summary>
    public class AlreadyHaveKeyWizardFactory : IAlreadyHaveKeyWizardFactory
    {
        private readonly IPack _pack;
        private readonly INavigator _navigator;
        private readonly IAlreadyHaveKeyTextProvidersFactory _alreadyHaveKeyTextProvidersFactory;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IAnalytics _analytics;
        private readonly IApplicationShortNameProvider _applicationShortNameProvider;

        public AlreadyHaveKeyWizardFactory(IPack pack,
            INavigator navigator,
            IAlreadyHaveKeyTextProvidersFactory alreadyHaveKeyTextProvidersFactory,
            ILicenseChecker licenseChecker,
            IReactivateKeyService reactivateKeyService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            INotifyDialogShower dialogShower,
            IAnalytics analytics,
            IApplicationShortNameProvider applicationShortNameProvider)
        {
            _pack = pack;
            _navigator = navigator;
            _alreadyHaveKeyTextProvidersFactory = alreadyHaveKeyTextProvidersFactory;
            _licenseChecker = licenseChecker;
            _reactivateKeyService = reactivateKeyService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _dialogShower = dialogShower;
            _analytics = analytics;
            _applicationShortNameProvider = applicationShortNameProvider;
        }

        public IAlreadyHaveKeyWizard CreateInstance()
        {
            return new AlreadyHaveKeyWizard(_pack,
                new AlreadyHaveKeyUiService(_navigator),
                _alreadyHaveKeyTextProvidersFactory.Create(AlreadyHaveKeyTextProviderType.CommonActivationWindow),
                _licenseChecker,
                _reactivateKeyService,
                _keyActivationStatisticsSender,
                _dialogShower,
                _analytics,
                _applicationShortNameProvider);
        }
    }
}
