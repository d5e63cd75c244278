/*
 * Turns the pack, its name and the shared services into an AlreadyHaveKeyWizard. CreateInstance
 * always asks for the CommonActivationWindow texts, sets PackName and hands everything to the
 * wizard. The wizard's constructor then binds the UI service to it.
 */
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
    /// provider, pointed at the pack by its name; the services held in the fields are shared.
    /// </summary>
    public class AlreadyHaveKeyWizardFactory : IAlreadyHaveKeyWizardFactory
    {
        /// <summary>
        /// The pack that the wizard activates when a key is accepted or reactivated.
        /// </summary>
        private readonly IPack _pack;
        /// <summary>
        /// Not validated, so a null or empty name reaches the text provider as it is.
        /// </summary>
        private readonly string _packName;
        private readonly INavigator _navigator;
        private readonly IAlreadyHaveKeyTextProvidersFactory _alreadyHaveKeyTextProvidersFactory;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Passed on unchanged. The wizard checks it for null before sending, so it may be null.
        /// </summary>
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IAnalytics _analytics;
        private readonly IApplicationShortNameProvider _applicationShortNameProvider;

        public AlreadyHaveKeyWizardFactory(IPack pack,
            string packName,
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
            _packName = packName;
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
            // The type is fixed here, so the SuperSale and SuperSpeed texts never reach this
            // wizard.
            var textProvider = _alreadyHaveKeyTextProvidersFactory.Create(AlreadyHaveKeyTextProviderType.CommonActivationWindow);
            // PackName must be set before the wizard is built, because the wizard's constructor
            // hands the provider to the UI service at once.
            textProvider.PackName = _packName;
            // The wizard shows nothing until its Start is called.
            return new AlreadyHaveKeyWizard(_pack,
                new AlreadyHaveKeyUiService(_navigator),
                textProvider,
                _licenseChecker,
                _reactivateKeyService,
                _keyActivationStatisticsSender,
                _dialogShower,
                _analytics,
                _applicationShortNameProvider);
        }
    }
}
