/*
 * Assembles a plain Mega pack wizard on each CreateInstance call, using services the constructor
 * stores once. Regular offers come from the offers factory and the prices provider. They go with
 * text providers and a discount stub into a view-model factory, then into a new PackSaleUiService.
 * That service and a new MegaPackStateMachine go into a MegaPackSellingWizard. Injected services
 * such as analytics, the PayPal payment system, the Stripe cart factory and the payment parameters
 * builder are the same instances for every wizard this factory makes.
 */
using Analytics;
using Common.Experiments.Tools;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Resources;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Wizards.Mega
{
    /// <summary>
    /// Builds the plain Mega pack wizard, which has the regular Mega pack offers, PayPal payment
    /// and a Stripe shopping cart. It reads no discount price and does no in-app compatibility
    /// check.
    /// </summary>
    public class MegaPackSellingWizardFactory : IMegaPackSellingWizardFactory
    {
        /// <summary>
        /// Handed unchanged to every wizard this factory creates.
        /// </summary>
        private readonly IPack _megaPack;
        private readonly INavigator _navigator;
        /// <summary>
        /// Read by the offers factory only for the regular Mega pack offers; no discount interface
        /// is required of it here.
        /// </summary>
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _megaPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Each new MegaPackStateMachine is built on this one executor, so all wizards from this
        /// factory share it.
        /// </summary>
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// The only payment system given to the wizard apart from the Stripe cart; no card or
        /// in-app system is involved.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        /// <summary>
        /// One builder shared by all wizards this factory creates.
        /// </summary>
        private readonly IExtendablePaymentParametersBuilder _paymentsParametersBuilder;
        /// <summary>
        /// Not used by the factory itself; passed to each wizard, which builds its Stripe cart view
        /// models from it.
        /// </summary>
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        /// <summary>
        /// Stored once and handed to every wizard, which reports web payment analytics through it.
        /// </summary>
        private IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        /// <summary>
        /// Only stores its arguments and checks none of them, so a null dependency appears only
        /// when CreateInstance or the wizard uses it.
        /// </summary>
        public MegaPackSellingWizardFactory(IPack megaPack,
                                            INavigator navigator,
                                            ISubscriptionPricesProvider subscriptionPricesProvider,
                                            IKeyValidationTextProvider keyValidationTextProvider,
                                            ILicenseChecker megaPackLicenseChecker,
                                            INotifyDialogShower dialogShower,
                                            IExecutor asyncExecutor,
                                            IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                            IAnalytics analytics,
                                            IPaymentSystem payPalPaymentSystem,
                                            IReactivateKeyService reactivateKeyService,
                                            IPackOffersFactory packOffersFactory,
                                            IOfferDesignProvider offerDesignProvider,
                                            IOfferAnalyticsSender offerAnalyticsSender,
                                            IExtendablePaymentParametersBuilder paymentsParametersBuilder,
                                            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
                                            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _megaPack = megaPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _megaPackLicenseChecker = megaPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _packOffersFactory = packOffersFactory;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _paymentsParametersBuilder = paymentsParametersBuilder;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        /// <summary>
        /// Each call makes a new state machine and UI service, so wizards made by one factory never
        /// share state.
        /// </summary>
        public IMegaPackSellingWizard CreateInstance(MegaPackPurchaseFormSource purchaseFormSource)
        {
            // Uses the plain Mega pack text providers factory, not the everywhere one, and creates
            // a new one on every call.
            MegaPackTextProvidersFactory textProvidersFactory = new MegaPackTextProvidersFactory();
            // This one forms text provider is used only by the pack view-models factory, since
            // there is no discount view-model factory to share it with.
            IPackFormsTextProvider packFormsTextProvider = textProvidersFactory.CreatePackFormsTextProvider();
            IPackFeaturesTextProvider packFeaturesTextProvider = textProvidersFactory.CreatePackFeaturesTextProvider();
            // Unlike the everywhere factory, this reads no currency or discount price, so the
            // prices provider need not implement IDiscountPriceProvider.
            var offers = _packOffersFactory.GetMegaPackOffers(_subscriptionPricesProvider);
            // This factory builds no discount offer, so the stub is passed in place of a discount
            // offer view-model factory.
            PackViewModelsFactory packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider,
                                                                                         packFormsTextProvider,
                                                                                         packFeaturesTextProvider,
                                                                                         _offerDesignProvider,
                                                                                         DiscountOfferViewModelFactory.GetStub(),
                                                                                         offers,
                                                                                         false);
            // Same construction as in the everywhere factory: one UI service per wizard, built on
            // the shared navigator and dialog shower.
            PackSaleUiService packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);
            
            // The wizard also takes the Stripe cart factory and the web payment analytics sender,
            // which the everywhere wizard does not.
            return new MegaPackSellingWizard(_megaPack,
                                             _megaPackLicenseChecker,
                                             new MegaPackStateMachine(_asyncExecutor),
                                             packSaleUiService,
                                             _keyActivationStatisticsSender,
                                             _analytics,
                                             _payPalPaymentSystem,
                                             _reactivateKeyService,
                                             _offerAnalyticsSender,
                                             _paymentsParametersBuilder,
                                             purchaseFormSource,
                                             _stripeShoppingCartViewModelFactory,
                                             _paymentAnalyticsSender);
        }
    }
}
