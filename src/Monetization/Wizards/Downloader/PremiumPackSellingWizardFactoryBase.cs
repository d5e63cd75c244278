/*
 * Assembles a premium pack selling wizard from shared services and parts made for each call.
 * CreateInstance reads the currency and prices, asks the derived class for the discount offer, and
 * wraps that offer with Giraffe texts into a discount view model factory. It then feeds the offer
 * list and that factory into a PackViewModelsFactory. A new PackSaleUiService and a new
 * PremiumPackStateMachine are built around them, and the wizard wires itself to both in its
 * constructor. Derived classes supply CreateDiscountOffer and may set GiraffeOfferTitle before
 * CreateInstance runs.
 */
using System.Collections.Generic;
using Analytics;
using Common.DravotoDialogs;
using Common.Features;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Model;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Wizards.Downloader
{
    /// <summary>
    /// Builds premium pack wizards. Each call makes its own offers, view models, UI service and
    /// state machine; the services held in the fields are shared by every wizard. A derived class
    /// fixes the pack type, the Giraffe offer title and the discount offer.
    /// </summary>
    public abstract class PremiumPackSellingWizardFactoryBase : IPremiumPackSellingWizardFactory
    {
        private readonly IPack _pack;
        private readonly INavigator _navigator;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _packLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Handed only to each new PremiumPackStateMachine.
        /// </summary>
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        /// <summary>
        /// These two fields share one interface type. Only the constructor's parameter order
        /// decides which one is PayPal and which is FastSpring, and the wizard receives them in
        /// that same order.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPackFormsTextProvider _packFormTextProvider;
        private readonly IPackFeaturesTextProvider _packFeaturesTextProvider;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Decides in the wizard whether the discount offer step is shown or skipped as if it were
        /// closed.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        /// <summary>
        /// Passed as the wizard's gift. Once IsObtained reports true, later closes that reach the
        /// gift router skip the popup.
        /// </summary>
        private readonly IGift _unlimitedDownloadsGift;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// Shared by every wizard. A wizard started from a popup notification sets an extra
        /// parameter on it and removes that parameter on completion.
        /// </summary>
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly IFvdPackOffersFactory _packOffersFactory;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IDiscountPriceProvider _discountPriceProvider;
        /// <summary>
        /// The wizard uses it to pick the offer-shown event and as the pack type string in event
        /// data.
        /// </summary>
        private readonly PackType _packType;

        protected PremiumPackSellingWizardFactoryBase(
            IPack pack,
            INavigator navigator,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker packLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPackFormsTextProvider packFormTextProvider,
            IPackFeaturesTextProvider packFeaturesTextProvider,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IGift unlimitedDownloadsGift,
            IAnalytics analytics,
            IPaymentParametersBuilder paymentParametersBuilder,
            IFvdPackOffersFactory packOffersFactory,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IDiscountPriceProvider discountPriceProvider,
            PackType packType)
        {
            _pack = pack;
            _navigator = navigator;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _packLicenseChecker = packLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _packFormTextProvider = packFormTextProvider;
            _packFeaturesTextProvider = packFeaturesTextProvider;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _unlimitedDownloadsGift = unlimitedDownloadsGift;
            _analytics = analytics;
            _paymentParametersBuilder = paymentParametersBuilder;
            _packOffersFactory = packOffersFactory;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _discountPriceProvider = discountPriceProvider;
            _packType = packType;
        }

        /// <summary>
        /// Read in CreateInstance, so a value set by a derived constructor is the one shown.
        /// </summary>
        protected string GiraffeOfferTitle { get; set; }

        /// <summary>
        /// Called once per CreateInstance with the discount price and the currency read at the
        /// start of that call. The returned offer is shown to the user and also passed to the
        /// wizard, which reports its price in analytics.
        /// </summary>
        protected abstract IOffer CreateDiscountOffer(double discountPrice, Currency currency);

        public IPremiumPackSellingWizard CreateInstance(FvdPremiumPackPurchaseFormSource purchaseFormSource)
        {
            // Currency is read once and used for both the discount offer and the sign in its text.
            Currency currency = _offerCurrencyProvider.GetCurrency();
            // Fetched anew on each call, with the subscription prices provider passed through.
            IEnumerable<IOffer> offers = _packOffersFactory.GetPremiumPackOffers(_subscriptionPricesProvider);
            // GetDiscountPrice is called here and again on the next line. Both calls must return
            // the same value, or the offer's price and its text will differ.
            IOffer discountOffer = CreateDiscountOffer(_discountPriceProvider.GetDiscountPrice(), currency);
            // The title is read here on each call, and if no derived class has set it, it is null.
            GiraffeOfferTextProvider giraffeOfferTextProvider = new GiraffeOfferTextProvider(GiraffeOfferTitle, _discountPriceProvider.GetDiscount(), _discountPriceProvider.GetDiscountPrice(), currency.ToCurrencySign());
            // The pack form text provider also supplies the discount view model's payment button
            // captions.
            DiscountOfferViewModelFactory discountOfferViewModelFactory = new DiscountOfferViewModelFactory(discountOffer, giraffeOfferTextProvider, _packFormTextProvider);
            // Built fresh for each wizard with a new DefaultOfferDesignProvider. The offers and
            // the discount view model factory from above go in here.
            PackViewModelsFactory packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider,
                                                                                    _packFormTextProvider,
                                                                                    _packFeaturesTextProvider,
                                                                                    new DefaultOfferDesignProvider(),
                                                                                    discountOfferViewModelFactory,
                                                                                    offers,
                                                                                    false);
            // The UI service shares the navigator and dialog shower with other wizards but owns
            // its view models factory.
            PackSaleUiService packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);
            // A new state machine for each wizard keeps each session's state apart. The barrier
            // and gift popup view models are also new on each call, each with its own text
            // provider.
            return new PremiumPackSellingWizard(_pack,
                                                _packLicenseChecker,
                                                new PremiumPackStateMachine(_executor),
                                                packSaleUiService,
                                                _keyActivationStatisticsSender,
                                                _analytics,
                                                _payPalPaymentSystem,
                                                _fastSpringPaymentSystem,
                                                _reactivateKeyService,
                                                _giraffeDisplayCondition,
                                                _unlimitedDownloadsGift,
                                                _paymentParametersBuilder,
                                                new VideoDurationConstraintPopupViewModel(new VideoDurationConstraintTextProvider()),
                                                new UnlimitedDownloadsGiftPopupViewModel(new UnlimitedDownloadsGiftTextProvider()),
                                                discountOffer,
                                                _packType,
                                                purchaseFormSource);
        }
    }
}
