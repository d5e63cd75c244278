/*
 * Builds Super Speed pack sale wizards from dependencies it receives once and shares across all
 * wizards it creates. CreateInstance builds the full wizard, with text providers, a regular offer
 * list, a discount offer priced by the discount provider, a UI service over those view models and
 * a new state machine starting at Initial. CreateOneClickToCheckoutInstance builds a leaner
 * checkout wizard around only the first regular offer, using the web and in-app payment systems
 * instead of PayPal.
 */
using System.Linq;
using Analytics;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.SuperSpeed;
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

namespace Monetization.Wizards.SuperSpeed
{
    public class SuperSpeedPackSellingWizardFactory : ISuperSpeedPackSellingWizardFactory
    {
        private readonly IPack _superSpeedPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IAlreadyHaveKeyTextProvidersFactory _alreadyHaveKeyTextProvidersFactory;
        /// <summary>
        /// The license checker serves both wizard kinds, for key validation and key reactivation.
        /// </summary>
        private readonly ILicenseChecker _superSpeedPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        /// <summary>
        /// Used only by the one-click wizard; CreateInstance passes only the PayPal payment system
        /// on.
        /// </summary>
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public SuperSpeedPackSellingWizardFactory(
            IPack superSpeedPack,
            INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            IAlreadyHaveKeyTextProvidersFactory alreadyHaveKeyTextProvidersFactory,
            ILicenseChecker superSpeedPackLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IPackOffersFactory packOffersFactory,
            IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _superSpeedPack = superSpeedPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _alreadyHaveKeyTextProvidersFactory = alreadyHaveKeyTextProvidersFactory;
            _superSpeedPackLicenseChecker = superSpeedPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public ISuperSpeedPackSellingWizard CreateInstance()
        {
            var offersTextProvider = new SuperSpeedPackFormsTextProvider();
            var featuresTextProvider = new SuperSpeedPackFeaturesTextProvider();

            var currency = _offerCurrencyProvider.GetCurrency();
            // The subscription provider must also implement IDiscountPriceProvider, or the cast
            // throws InvalidCastException before any wizard is built.
            var discountPriceProvider = (IDiscountPriceProvider) _subscriptionPricesProvider;
            var offers = _packOffersFactory.GetSuperSpeedPackOffers(_subscriptionPricesProvider);

            // The discount offer is a Super Speed subscription at the discount price, priced in
            // the same currency as the regular offers.
            var discountOffer = new Offer(discountPriceProvider.GetDiscountPrice(), Products.DravotoPlayerPlus,
                PackType.SuperSpeed, OfferType.Subscription, currency);

            // The discount text gets the discount amount, the discounted price and the currency
            // sign, all taken from the same provider and currency as the offer above.
            var giraffeOfferTextProvider = new GiraffeOfferTextProvider(Resources.Monetization.CarambaForSuperSpeedPack,
                discountPriceProvider.GetDiscount(), discountPriceProvider.GetDiscountPrice(), currency.ToCurrencySign());

            // The same offersTextProvider goes to both the discount factory and the pack view
            // model factory, so both offer views use one text source.
            var discountOfferViewModelFactory =
                new DiscountOfferViewModelFactory(discountOffer, giraffeOfferTextProvider, offersTextProvider);

            // A new UI service per call means each wizard owns its own views and navigation state.
            var uiService = new PackSaleUiService(new PackViewModelsFactory(
                _keyValidationTextProvider, offersTextProvider, featuresTextProvider, _offerDesignProvider,
                discountOfferViewModelFactory, offers), _navigator, _dialogShower);

            // Each wizard gets a new state machine starting at Initial, so wizards never share
            // flow state even though they share every injected service.
            var stateMachine = new SuperSpeedPackStateMachine(_executor, SuperSpeedPackSellingState.Initial);

            return new SuperSpeedPackSellingWizard(_superSpeedPack, _superSpeedPackLicenseChecker, stateMachine,
                uiService, _keyActivationStatisticsSender, _analytics, _payPalPaymentSystem, _reactivateKeyService,
                _giraffeDisplayCondition, _offerAnalyticsSender, _discountOfferAnalyticsSender,
                _stripeShoppingCartViewModelFactory, _paymentAnalyticsSender);
        }

        public IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance()
        {
            // Only the first offer from the factory is used; First() throws
            // InvalidOperationException if the factory returns no offers.
            var offer = _packOffersFactory.GetSuperSpeedPackOffers(_subscriptionPricesProvider).First();
            var alreadyHaveKeyTextProvider =
                _alreadyHaveKeyTextProvidersFactory.Create(AlreadyHaveKeyTextProviderType.SuperSpeed);

            // This wizard gets no state machine or discount offer and no PayPal payment system; it
            // checks out with the web and in-app payment systems, with the compatibility checker
            // passed alongside them.
            return new OneClickToCheckoutSellingWizard(
                _superSpeedPack,
                offer,
                _fastSpringPaymentSystem,
                _inAppFastSpringPaymentSystem,
                _inAppCompatibilityChecker,
                new AlreadyHaveKeyUiService(_navigator),
                alreadyHaveKeyTextProvider,
                _superSpeedPackLicenseChecker,
                _reactivateKeyService,
                _keyActivationStatisticsSender,
                _dialogShower,
                _offerAnalyticsSender);
        }
    }
}
