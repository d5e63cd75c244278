/*
 * Builds a remove-branding selling wizard for a given purchase form source. Each call assembles a
 * fresh set of text providers, offers, view model factories, UI service and state machine, while
 * the injected services are shared by every wizard created. The constructor only stores
 * dependencies, and all composition happens in CreateInstance. That method prices the regular
 * offers and a discount offer from the same subscription prices provider and hands everything to
 * the wizard. The offer design provider delegate is invoked once per call, so each wizard gets the
 * provider returned at that moment.
 */
using System;
using Analytics;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.RemoveBranding;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;
using SplitTesting;

namespace Monetization.Wizards.RemoveBranding
{
    public class RemoveBrandingPackSellingWizardFactory : IRemoveBrandingPackSellingWizardFactory
    {
        private readonly IPack _removeBrandingPack;

        private readonly INavigator _navigator;

        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;

        private readonly IOfferCurrencyProvider _offerCurrencyProvider;

        private readonly IKeyValidationTextProvider _keyValidationTextProvider;

        private readonly ILicenseChecker _removeBrandingPackLicenseChecker;

        private readonly INotifyDialogShower _packActivationNotifyDialogShower;

        private readonly IExecutor _executor;

        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;

        private readonly IAnalytics _analytics;

        private readonly IPaymentSystem _payPalPaymentSystem;

        private readonly IReactivateKeyService _reactivateKeyService;

        private readonly IBusinessFeature _giraffeDisplayCondition;

        private readonly IPackOffersFactory _packOffersFactory;

        private readonly IPaymentParametersBuilder _paymentParametersBuilder;

        /// <summary>
        /// Kept as a delegate rather than a provider instance, so a design provider is requested
        /// for each created wizard instead of once at construction.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(SplitTesting.Tests.RBlimitedOfferSplitTest))]
        private readonly Func<IOfferDesignProvider> _getOfferDesignProvider;

        private readonly IOfferAnalyticsSender _offerAnalyticsSender;

        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;

        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        /// <summary>
        /// This one countdown instance goes both to the view models factory and to every wizard, so
        /// all of them share one countdown.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(SplitTesting.Tests.RBlimitedOfferSplitTest))]
        private readonly ICountdown _rbLimitOfferCountdown;

        public RemoveBrandingPackSellingWizardFactory(IPack removeBrandingPack,
                                                      INavigator navigator,
                                                      ISubscriptionPricesProvider subscriptionPricesProvider,
                                                      IOfferCurrencyProvider offerCurrencyProvider,
                                                      IKeyValidationTextProvider keyValidationTextProvider,
                                                      ILicenseChecker removeBrandingPackLicenseChecker,
                                                      INotifyDialogShower packActivationNotifyDialogShower,
                                                      IExecutor executor,
                                                      IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                                      IAnalytics analytics,
                                                      IPaymentSystem payPalPaymentSystem,
                                                      IReactivateKeyService reactivateKeyService,
                                                      IBusinessFeature giraffeDisplayCondition,
                                                      IPackOffersFactory packOffersFactory,                                                      
                                                      IPaymentParametersBuilder paymentParametersBuilder,
                                                      Func<IOfferDesignProvider> getOfferDesignProvider,
                                                      IOfferAnalyticsSender offerAnalyticsSender,
                                                      IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
                                                      IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
                                                      IWebPaymentAnalyticsSender paymentAnalyticsSender,
                                                      ICountdown rbLimitOfferCountdown)
        {
            _removeBrandingPack = removeBrandingPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _removeBrandingPackLicenseChecker = removeBrandingPackLicenseChecker;
            _packActivationNotifyDialogShower = packActivationNotifyDialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _getOfferDesignProvider = getOfferDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
            _packOffersFactory = packOffersFactory;
            _paymentParametersBuilder = paymentParametersBuilder;
            _rbLimitOfferCountdown = rbLimitOfferCountdown;
        }

        public IRemoveBrandingPackSellingWizard CreateInstance(RemoveBrandingPackPurchaseFormSource purchaseFormSource)
        {
            // A new text providers factory per call; its forms and features text providers are
            // shared by the discount and regular view models of this wizard.
            RemoveBrandingPackTextProvidersFactory removeBrandingPackTextProvidersFactory = new RemoveBrandingPackTextProvidersFactory();
            IPackFormsTextProvider packFormsTextProvider = removeBrandingPackTextProvidersFactory.CreatePackFormsTextProvider();
            IPackFeaturesTextProvider packFeaturesTextProvider = removeBrandingPackTextProvidersFactory.CreatePackFeaturesTextProvider();
            // Currency is read once and used both for the discount offer and for the currency sign
            // in its text, so within one wizard the two match.
            Currency currency = _offerCurrencyProvider.GetCurrency();
            // The prices provider must also implement IDiscountPriceProvider; the cast throws
            // InvalidCastException otherwise.
            IDiscountPriceProvider priceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            // The regular offers are priced from the same provider as the discount offer below.
            var offers = _packOffersFactory.GetRemoveBrandingPackOffers(_subscriptionPricesProvider);
            // The discount offer is always an unlimited remove-branding offer priced at the
            // provider's discount price.
            Offer discountOffer = new Offer(priceProvider.GetDiscountPrice(), Products.RemoveBranding,
                PackType.RemoveBranding, OfferType.Unlimited, currency);
            // The offer text gets the discount, the discount price and the currency sign, taken
            // from the same provider and currency as the discount offer.
            GiraffeOfferTextProvider giraffeOfferTextProvider = new GiraffeOfferTextProvider(
                Resources.Monetization.CarambaForRemoveBrandingPack, priceProvider.GetDiscount(), priceProvider.GetDiscountPrice(),
                currency.ToCurrencySign());
            DiscountOfferViewModelFactory discountOfferViewModelFactory = new DiscountOfferViewModelFactory(discountOffer,
                giraffeOfferTextProvider, packFormsTextProvider);
            // Regular offers and the discount view models factory come together here, along with
            // the design provider obtained from the delegate for this call.
            PackViewModelsFactory packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider,
                packFormsTextProvider, packFeaturesTextProvider, _getOfferDesignProvider(), discountOfferViewModelFactory, offers, false,
                _rbLimitOfferCountdown);
            // The UI service is built per wizard from this call's view models factory and the
            // shared navigator and activation dialog shower.
            PackSaleUiService packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator,
                _packActivationNotifyDialogShower);
            // Each wizard gets its own state machine starting in Initial and running on the shared
            // executor; purchaseFormSource is the only per-call input passed through.
            return new RemoveBrandingPackSellingWizard(_removeBrandingPack, _removeBrandingPackLicenseChecker,
               new RemoveBrandingPackStateMachine(_executor, RemoveBrandingPackSellingState.Initial), packSaleUiService,
                _keyActivationStatisticsSender, _analytics, _payPalPaymentSystem, _reactivateKeyService, _giraffeDisplayCondition, _paymentParametersBuilder, purchaseFormSource,
                _offerAnalyticsSender, _discountOfferAnalyticsSender, _stripeShoppingCartViewModelFactory, _paymentAnalyticsSender, _rbLimitOfferCountdown);
        }
    }
}
