/*
 * Builds a fully wired GoldPackSellingWizard for a given purchase source. The constructor only
 * stores shared services; each CreateInstance call makes new text providers, offer lists, a
 * discount offer, view model factories, a UI service and a state machine starting at Initial, so
 * no UI or state is shared between wizards. The shared services are passed through unchanged to
 * the wizard or its UI service.
 */
using System.Collections.Generic;
using Analytics;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Gold;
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

namespace Monetization.Wizards.Gold
{
    /// <summary>
    /// Holds the shared services; navigator, dialog shower, price, currency and text providers are
    /// used only to build per-wizard objects, while the rest go straight to the wizard.
    /// </summary>
    public class GoldPackSellingWizardFactory : IGoldPackSellingWizardFactory
    {
        private readonly IPack _goldPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _goldPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public GoldPackSellingWizardFactory(
            IPack goldPack,
            INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker goldPackLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor asyncExecutor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IReferralSystemService referralSystemService,
            IBusinessFeature giraffeDisplayCondition,
            IPackOffersFactory packOffersFactory,
            IPaymentParametersBuilder paymentParametersBuilder,
            IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _goldPack = goldPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _goldPackLicenseChecker = goldPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _paymentParametersBuilder = paymentParametersBuilder;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        /// <summary>
        /// Order matters only where values feed later steps: the currency and discount price
        /// provider are needed for the discount offer and its text, and the view models must exist
        /// before the UI service, which must exist before the wizard.
        /// </summary>
        public IGoldPackSellingWizard CreateInstance(GoldPackPurchaseFormSource purchaseFormSource)
        {
            var textProvidersFactory = new GoldPackTextProvidersFactory();
            IPackFormsTextProvider packFormsTextProvider = textProvidersFactory.CreatePackFormsTextProvider();
            IPackFeaturesTextProvider packFeaturesTextProvider = textProvidersFactory.CreatePackFeaturesTextProvider();
            Currency currency = _offerCurrencyProvider.GetCurrency();
            IEnumerable<IOffer> offers = _packOffersFactory.GetGoldPackOffers(_subscriptionPricesProvider);
            // The prices provider must also implement IDiscountPriceProvider; otherwise this cast
            // throws InvalidCastException and no wizard is created.
            IDiscountPriceProvider discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            // The discount offer is always of type Unlimited for the gold pack, priced at the
            // discount price in the current currency, independent of the regular offers from the
            // pack offers factory.
            Offer discountOffer = new Offer(discountPriceProvider.GetDiscountPrice(), Products.Dravoto, PackType.Gold, OfferType.Unlimited, currency);
            // Discount text is built from the same discount price as the offer plus the discount
            // amount and the currency sign, so the displayed price matches the offer.
            GiraffeOfferTextProvider giraffeOfferTextProvider = new GiraffeOfferTextProvider(Monetization.Resources.Monetization.CarambaForGoldPack,
                                                                                             discountPriceProvider.GetDiscount(),
                                                                                             discountPriceProvider.GetDiscountPrice(),
                                                                                             currency.ToCurrencySign());

            var discountOfferViewModelFactory =
                new DiscountOfferViewModelFactory(discountOffer, giraffeOfferTextProvider, packFormsTextProvider);
            // The experiment flag is passed as true for every gold pack wizard created here.
            var viewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider,
                                                              packFormsTextProvider,
                                                              packFeaturesTextProvider,
                                                              _offerDesignProvider,
                                                              discountOfferViewModelFactory,
                                                              offers: offers,
                                                              isRemoveLogoAndSpeedUpExperimentUsed: true);
            var uiService = new PackSaleUiService(viewModelsFactory, _navigator, _dialogShower);
            // A new machine per wizard starts in Initial and uses the shared async executor; the
            // wizard's Start call fires its first trigger.
            var stateMachine = new GoldPackStateMachine(_asyncExecutor, GoldPackSellingState.Initial);
            return new GoldPackSellingWizard(_goldPack,
                                             _goldPackLicenseChecker,
                                             stateMachine,
                                             uiService,
                                             _keyActivationStatisticsSender,
                                             _analytics,
                                             _payPalPaymentSystem,
                                             _reactivateKeyService,
                                             _referralSystemService,
                                             _giraffeDisplayCondition,
                                             purchaseFormSource,
                                             _paymentParametersBuilder,
                                             _offerAnalyticsSender,
                                             _discountOfferAnalyticsSender,
                                             _stripeShoppingCartViewModelFactory,
                                             _paymentAnalyticsSender);
        }
    }
}
