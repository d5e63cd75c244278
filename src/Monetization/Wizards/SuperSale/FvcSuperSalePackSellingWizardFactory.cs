/*
 * Builds Super Sale selling wizards from one set of shared services. Each CreateInstance call
 * requests a fresh offer from the pack offers factory, priced by the held price provider. It then
 * wraps that offer in a view-model factory and a new UI service, and creates a new state machine
 * that starts in the Initial state. All of these go to a new wizard, which subscribes to the state
 * machine's events in its own constructor. The caller then drives the wizard through Start and its
 * handler methods.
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
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.SuperSale;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Wizards.SuperSale
{
    /// <summary>
    /// Builds a separate wizard on each call, with its own offer, view models, UI service and state
    /// machine. The services held in the fields below are shared by every wizard this factory
    /// creates.
    /// </summary>
    public class FvcSuperSalePackSellingWizardFactory : IFvcSuperSalePackSellingWizardFactory
    {
        /// <summary>
        /// Every wizard from this factory checks and activates this same pack instance, and Start
        /// decides between the installed-key screen and card payment from its IsInstalled value.
        /// </summary>
        private readonly IPack _superSalePack;
        private readonly INavigator _navigator;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _licenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Used only to build each wizard's state machine.
        /// </summary>
        private readonly IExecutor _asyncExecutor;
        /// <summary>
        /// The wizard calls this sender through a null-conditional, so it may be null and
        /// activations then go unreported.
        /// </summary>
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly Analytics.IAnalytics _analytics;
        /// <summary>
        /// Read only when an offer is requested, once per CreateInstance call.
        /// </summary>
        private readonly IUnlimitedPriceProvider _superSalePriceProvider;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly SuperSalePacksSetModel _superSalePackSetModel;
        /// <summary>
        /// Captured once at construction. Every wizard created later formats its offer with this
        /// culture, even if the current culture changes afterwards.
        /// </summary>
        private readonly CultureInfo _cultureInfo;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        /// <summary>
        /// Optional in the same way: the wizard skips this send when it is null but still sends the
        /// button-click events.
        /// </summary>
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;

        /// <summary>
        /// Only stores its arguments; it does no validation and requests no offer, so nothing is
        /// priced until CreateInstance runs.
        /// </summary>
        public FvcSuperSalePackSellingWizardFactory(IPack superSalePack,
            INavigator navigator,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker licenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor asyncExecutor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            Analytics.IAnalytics analytics,
            IUnlimitedPriceProvider superSalePriceProvider,
            IPaymentSystem payPalPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IPackOffersFactory packOffersFactory,
            IOfferCurrencyProvider offerCurrencyProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            SuperSalePacksSetModel superSalePackSetModel,
            CultureInfo cultureInfo,
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
            IWebPaymentAnalyticsSender paymentAnalyticsSender,
            IPaymentParametersBuilder paymentParametersBuilder)
        {
            _superSalePack = superSalePack;
            _navigator = navigator;
            _keyValidationTextProvider = keyValidationTextProvider;
            _licenseChecker = licenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _superSalePriceProvider = superSalePriceProvider;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _packOffersFactory = packOffersFactory;
            _offerCurrencyProvider = offerCurrencyProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _superSalePackSetModel = superSalePackSetModel;
            _cultureInfo = cultureInfo;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
            _paymentParametersBuilder = paymentParametersBuilder;
        }

        /// <summary>
        /// Returns a wizard whose state machine is in Initial. Nothing is shown until the caller
        /// invokes Start.
        /// </summary>
        public IFvcSuperSalePackSellingWizard CreateInstance()
        {
            // The offer is requested on each call. The view models and the wizard get this same
            // instance, so the price shown matches the offer that Start sends to card payment.
            var offer = _packOffersFactory.GetSuperSalePackOffer(_superSalePriceProvider);
            // A new forms text provider is made for each wizard, while the key validation text
            // provider, currency provider and set model are shared.
            var viewModelFactory = new SuperSalePackViewModelsFactory(_keyValidationTextProvider, new SuperSalePackFormsTextProvider(), offer, _offerCurrencyProvider, _superSalePackSetModel, _cultureInfo, false);
            // A new UI service per wizard keeps each wizard's windows and view models apart from
            // those of other instances.
            var packSaleUiService = new FvcSuperSalePackUiService(viewModelFactory, _navigator, _dialogShower);
            // The state machine is created inline and handed only to this wizard, so no other
            // object fires its triggers. Each constructor argument has its own interface type, so
            // passing two of them in the wrong order fails to compile instead of silently swapping
            // services.
            return new FvcSuperSalePackSellingWizard
                (_superSalePack,
                 _licenseChecker,
                 new FvcSuperSalePackStateMachine(_asyncExecutor, FvcSuperSalePackSellingState.Initial),
                 packSaleUiService,
                 _keyActivationStatisticsSender,
                 _analytics,
                 _payPalPaymentSystem,
                 _reactivateKeyService,
                 _offerAnalyticsSender,
                 _paymentParametersBuilder,
                 _stripeShoppingCartViewModelFactory,
                 _paymentAnalyticsSender,
                 offer);
        }
    }
}
