/*
 * Assembles the objects of a Super Sale selling flow from services handed in once at construction.
 * CreateInstance fetches a fresh offer, wraps it in a view-model factory, builds a UI service on
 * that factory and the shared navigator, and passes that UI service, a new state machine and the
 * shared payment, licence and analytics services to the wizard. The wizard's constructor then
 * wires up the view models and the machine events. CreateOneClickToCheckoutInstance builds the
 * one-click variant from the same offer source and the card payment services. The fields are
 * assigned only in the constructor, so every wizard made here shares the same service instances.
 */
using System.Globalization;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Model.FVC;
using Monetization.Packs;
using Monetization.Packs.SuperSale;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.SuperSale;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Wizards.SuperSale
{
    /// <summary>
    /// Builds a separate wizard on each call, with its own offer, view models, UI service and state
    /// machine. The services held in the fields below are shared by every wizard this factory
    /// creates.
    /// </summary>
    public class FvdSuperSalePackSellingWizardFactory : IFvdSuperSalePackSellingWizardFactory
    {
        private readonly IPack _superSalePack;
        private readonly INavigator _navigator;
        /// <summary>
        /// Used only by the view models of the state-machine flow.
        /// </summary>
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        /// <summary>
        /// Used only by the one-click variant.
        /// </summary>
        private readonly IAlreadyHaveKeyTextProvidersFactory _alreadyHaveKeyTextProvidersFactory;
        private readonly ILicenseChecker _licenseChecker;
        /// <summary>
        /// Passed both to the Super Sale UI service and to the one-click wizard.
        /// </summary>
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Given only to each new state machine; the factory never calls it itself.
        /// </summary>
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly Analytics.IAnalytics _analytics;
        /// <summary>
        /// Handed to the offers factory on every create call.
        /// </summary>
        private readonly IUnlimitedPriceProvider _superSalePriceProvider;
        /// <summary>
        /// Only the state-machine wizard receives PayPal; the one-click wizard gets the card
        /// payment systems alone.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        /// <summary>
        /// The in-app card system and this checker are always passed together, to both kinds of
        /// wizard.
        /// </summary>
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        /// <summary>
        /// Passed only to the view-model factory.
        /// </summary>
        private readonly SuperSalePacksSetModel _superSalePackSetModel;
        /// <summary>
        /// Captured once at construction. Every wizard created later formats its offer with this
        /// culture, even if the current culture changes afterwards.
        /// </summary>
        private readonly CultureInfo _cultureInfo;

        /// <summary>
        /// Stores each dependency as given, with no null checks; nothing is built until a create
        /// method runs.
        /// </summary>
        public FvdSuperSalePackSellingWizardFactory(IPack superSalePack,
            INavigator navigator,
            IKeyValidationTextProvider keyValidationTextProvider,
            IAlreadyHaveKeyTextProvidersFactory alreadyHaveKeyTextProvidersFactory,
            ILicenseChecker licenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor asyncExecutor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            Analytics.IAnalytics analytics,
            IUnlimitedPriceProvider superSalePriceProvider,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker,
            IReactivateKeyService reactivateKeyService,
            IReferralSystemService referralSystemService,
            IPackOffersFactory packOffersFactory,
            IOfferCurrencyProvider offerCurrencyProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            SuperSalePacksSetModel superSalePackSetModel,
            CultureInfo cultureInfo)
        {
            _superSalePack = superSalePack;
            _navigator = navigator;
            _keyValidationTextProvider = keyValidationTextProvider;
            _alreadyHaveKeyTextProvidersFactory = alreadyHaveKeyTextProvidersFactory;
            _licenseChecker = licenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _superSalePriceProvider = superSalePriceProvider;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _packOffersFactory = packOffersFactory;
            _offerCurrencyProvider = offerCurrencyProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _superSalePackSetModel = superSalePackSetModel;
            _cultureInfo = cultureInfo;
        }

        /// <summary>
        /// Each call returns an independent wizard with its own machine in the Initial state, so
        /// calling Start on one wizard does not move another, while the services from the fields
        /// are the same objects for all of them.
        /// </summary>
        public IFvdSuperSalePackSellingWizard CreateInstance()
        {
            // The offer is requested on each call, and the view models show this same instance.
            var offer = _packOffersFactory.GetSuperSalePackOffer(_superSalePriceProvider);
            // The referral link is enabled: this flow has a referral step.
            var viewModelFactory = new SuperSalePackViewModelsFactory(_keyValidationTextProvider, new SuperSalePackFormsTextProvider(), offer, _offerCurrencyProvider, _superSalePackSetModel, _cultureInfo, true);
            // The UI service must exist before the wizard, because the wizard's constructor
            // immediately calls InitializeViewModels on it.
            var packSaleUiService = new FvdSuperSalePackUiService(viewModelFactory, _navigator, _dialogShower);
            // The argument order must match the wizard constructor. The three IPaymentSystem
            // parameters share one type, so swapping PayPal, card and in-app card here would still
            // compile but would send payments to the wrong system.
            return new FvdSuperSalePackSellingWizard
                (_superSalePack,
                 _licenseChecker,
                 new FvdSuperSalePackStateMachine(_asyncExecutor, FvdSuperSalePackSellingState.Initial),
                 packSaleUiService,
                 _keyActivationStatisticsSender,
                 _analytics,
                 _payPalPaymentSystem,
                 _fastSpringPaymentSystem,
                 _inAppFastSpringPaymentSystem,
                 _inAppCompatibilityChecker,
                 _reactivateKeyService,
                 _referralSystemService,
                 _offerAnalyticsSender);
        }

        /// <summary>
        /// Unlike CreateInstance, this builds no view-model factory and passes no referral service;
        /// a new AlreadyHaveKeyUiService over the shared navigator is made on each call.
        /// </summary>
        public IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance()
        {
            // The one-click variant sells the same single offer straight away and then shows its
            // own already-have-key window; it has no state machine.
            var offer = _packOffersFactory.GetSuperSalePackOffer(_superSalePriceProvider);
            // A SuperSale-typed text provider is requested from the shared factory on each call.
            var alreadyHaveKeyTextProvider =
                _alreadyHaveKeyTextProvidersFactory.Create(AlreadyHaveKeyTextProviderType.SuperSale);

            // The two IPaymentSystem arguments share a type, so the card and in-app card order
            // must match the constructor's.
            return new OneClickToCheckoutSellingWizard(
                _superSalePack,
                offer,
                _fastSpringPaymentSystem,
                _inAppFastSpringPaymentSystem,
                _inAppCompatibilityChecker,
                new AlreadyHaveKeyUiService(_navigator),
                alreadyHaveKeyTextProvider,
                _licenseChecker,
                _reactivateKeyService,
                _keyActivationStatisticsSender,
                _dialogShower,
                _offerAnalyticsSender);
        }
    }
}
