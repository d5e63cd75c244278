/*
 * Assembles a new Mega pack everywhere wizard on each CreateInstance call, using services the
 * constructor stores once. Prices and currency become the regular offers and one discount offer.
 * These and the text providers feed the view-model factories, which feed a new PackSaleUiService.
 * That service and a new state machine go into the wizard. Services kept in fields, such as
 * analytics, the payment systems and the payment parameters builder, are the same instances for
 * every wizard this factory creates. Nothing here calls Start on the wizard, so it is returned
 * before any screen is shown.
 */
using Analytics;
using Common.Experiments.Tools;
using Common.Features;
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
using System.Collections.Generic;

namespace Monetization.Wizards.Mega
{
    /// <summary>
    /// Builds the Mega pack "everywhere" wizard, which has the regular offers plus a discount
    /// offer, and both PayPal and card payment (in-app where supported). Each call makes its own
    /// state machine and UI service, so wizards never share state.
    /// </summary>
    public class MegaPackEverywhereSellingWizardFactory : IMegaPackSellingWizardFactory
    {
        /// <summary>
        /// Handed unchanged to every wizard, which reads IsInstalled at start and activates entered
        /// or reactivated keys on it.
        /// </summary>
        private readonly IPack _megaPack;
        /// <summary>
        /// Not used by the factory itself; each call passes it to the new PackSaleUiService.
        /// </summary>
        private readonly INavigator _navigator;
        /// <summary>
        /// Has two roles per call: the offers factory reads the regular prices from it, and its
        /// discount interface supplies the discount offer's price and the discount shown in its
        /// text.
        /// </summary>
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        /// <summary>
        /// Queried once per CreateInstance call, so a later currency change reaches only wizards
        /// created after it.
        /// </summary>
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        /// <summary>
        /// Passed to the wizard, which runs it on every key the user types.
        /// </summary>
        private readonly ILicenseChecker _megaPackLicenseChecker;
        /// <summary>
        /// Not used by the factory itself; each call passes it to the new PackSaleUiService.
        /// </summary>
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// All wizards share this payment system; the wizard uses it when the PayPal button is
        /// clicked.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        /// <summary>
        /// Used for card payments when the compatibility checker rejects in-app payment.
        /// </summary>
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        /// <summary>
        /// Used for card payments when the compatibility checker accepts in-app payment.
        /// </summary>
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        /// <summary>
        /// The wizard asks this on each card payment click, not once at creation, so two clicks in
        /// one session can take different payment systems.
        /// </summary>
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        /// <summary>
        /// Shared by all wizards; it validates typed keys and handles reactivation links.
        /// </summary>
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// The wizard checks this each time its discount step is reached. A false answer skips the
        /// step as if it were closed, though the discount offer is still built below.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        /// <summary>
        /// Asked for a fresh sequence of regular offers on every CreateInstance call.
        /// </summary>
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        /// <summary>
        /// One builder for all wizards. Each wizard writes its own form source into it whenever it
        /// shows the offer.
        /// </summary>
        private readonly IExtendablePaymentParametersBuilder _paymentsParametersBuilder;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        /// <summary>
        /// Only stores its arguments and checks none of them, so a null dependency surfaces later,
        /// when CreateInstance or a wizard uses it.
        /// </summary>
        public MegaPackEverywhereSellingWizardFactory(IPack megaPack,
                                                      INavigator navigator,
                                                      ISubscriptionPricesProvider subscriptionPricesProvider,
                                                      IOfferCurrencyProvider offerCurrencyProvider,
                                                      IKeyValidationTextProvider keyValidationTextProvider,
                                                      ILicenseChecker megaPackLicenseChecker,
                                                      INotifyDialogShower dialogShower,
                                                      IExecutor asyncExecutor,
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
                                                      IExtendablePaymentParametersBuilder paymentsParametersBuilder,
                                                      IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _megaPack = megaPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _megaPackLicenseChecker = megaPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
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
            _paymentsParametersBuilder = paymentsParametersBuilder;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }

        /// <summary>
        /// purchaseFormSource goes to the wizard, which reports it in analytics and adds it to
        /// payment parameters.
        /// </summary>
        public IMegaPackSellingWizard CreateInstance(MegaPackPurchaseFormSource purchaseFormSource)
        {
            // Text providers are built fresh for each wizard rather than held by the factory.
            MegaPackEverywhereTextProvidersFactory textProvidersFactory = new MegaPackEverywhereTextProvidersFactory();
            // One forms text provider feeds both the discount offer view models and the regular
            // pack view models, so both screens take their form texts from the same instance.
            IPackFormsTextProvider packFormsTextProvider = textProvidersFactory.CreatePackFormsTextProvider();
            // Used only by the pack view-models factory below, not by the discount offer.
            IPackFeaturesTextProvider packFeaturesTextProvider = textProvidersFactory.CreatePackFeaturesTextProvider();
            // Currency is read once and used for both the discount offer and the sign in its text,
            // so price and sign cannot disagree within one wizard.
            Currency currency = _offerCurrencyProvider.GetCurrency();
            // Only the regular offers; the discount offer is built separately below and is not
            // added to this sequence.
            IEnumerable<IOffer> offers = _packOffersFactory.GetMegaPackEverywhereOffers(_subscriptionPricesProvider);
            // The prices provider must also implement IDiscountPriceProvider. Otherwise this cast
            // throws InvalidCastException before any wizard is built.
            IDiscountPriceProvider discountProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            // The discount offer is always a perpetual MegaForSystem offer priced by the discount
            // provider.
            Offer discountOffer = new Offer(discountProvider.GetDiscountPrice(), Products.MegaForSystem, PackType.MegaForSystem, OfferType.Perpetual, currency);
            // GetDiscountPrice is called a second time here. The text shows the same price as the
            // offer only if the provider returns the same value on both calls.
            GiraffeOfferTextProvider giraffeOfferTextProvider = new GiraffeOfferTextProvider(Resources.Monetization.CarambaForMegaPackEverywhere, discountProvider.GetDiscount(), discountProvider.GetDiscountPrice(), currency.ToCurrencySign());
            // Ties the discount offer to its text and the shared forms texts. Its output is
            // reached only through the pack view-models factory.
            DiscountOfferViewModelFactory discountOfferViewModelFactory = new DiscountOfferViewModelFactory(discountOffer, giraffeOfferTextProvider, packFormsTextProvider);
            // Collects every source of view models for one wizard: key validation texts, form and
            // feature texts, offer design, the discount factory and the regular offers.
            PackViewModelsFactory packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider,
                                                                                    packFormsTextProvider,
                                                                                    packFeaturesTextProvider,
                                                                                    _offerDesignProvider,
                                                                                    discountOfferViewModelFactory,
                                                                                    offers,
                                                                                    false);
            // One UI service per wizard. The wizard wires its view models to itself in its
            // constructor.
            PackSaleUiService packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);
            // Each wizard gets a new state machine, and all of them share the async executor.
            return new MegaPackEverywhereSellingWizard(_megaPack,
                                                        _megaPackLicenseChecker,
                                                        new MegaPackEverywhereStateMachine(_asyncExecutor),
                                                        packSaleUiService,
                                                        _keyActivationStatisticsSender,
                                                        _analytics,
                                                        _payPalPaymentSystem,
                                                        _fastSpringPaymentSystem,
                                                        _inAppFastSpringPaymentSystem,
                                                        _inAppCompatibilityChecker,
                                                        _reactivateKeyService,
                                                        _giraffeDisplayCondition,
                                                        _offerAnalyticsSender,
                                                        _paymentsParametersBuilder,
                                                        purchaseFormSource,
                                                        _discountOfferAnalyticsSender);
        }
    }
}
