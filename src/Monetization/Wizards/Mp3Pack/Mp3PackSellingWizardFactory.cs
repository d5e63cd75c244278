/*
 * Builds one selling wizard per call from services injected once and shared by every wizard it
 * returns. CreateInstance reads the currency and discount figures, builds the fixed lifetime
 * discount offer and its text, and wraps them with the regular offers into view model factories
 * behind a new PackSaleUiService. That UI service and a new state machine are handed to the wizard
 * together with the stored services. The wizard does nothing until its caller calls Start.
 */
using Analytics;
using Common.Features;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Mp3Pack;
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
using ResMonetization = Monetization.Resources.Monetization;

namespace Monetization.Wizards.Mp3Pack
{
    /// <summary>
    /// Builds a fully wired wizard on each call. Wizards created here share the injected services
    /// but nothing else.
    /// </summary>
    public class Mp3PackSellingWizardFactory : IMp3PackSellingWizardFactory
    {
        /// <summary>
        /// Every field is set once in the constructor and never reassigned. The navigator, price,
        /// currency, text, dialog, executor, offers and design fields only feed objects built in
        /// CreateInstance; the others go straight to the wizard.
        /// </summary>
        private readonly IPack _mp3Pack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _licenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        /// <summary>
        /// The wizard calls this sender behind a null check, so a null here only means no key
        /// activation statistics are sent.
        /// </summary>
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        /// <summary>
        /// The wizard checks this at the discount step; when it is not applicable, that step acts
        /// as a close click and the discount offer built below is never shown.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        /// <summary>
        /// The wizard also calls this with a null check, so null skips the payment session event
        /// when the card cart opens.
        /// </summary>
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;

        /// <summary>
        /// Arguments are stored as given, with no null checks, so a missing dependency only shows
        /// up when CreateInstance or the wizard first uses it.
        /// </summary>
        public Mp3PackSellingWizardFactory(
            IPack mp3Pack,
            INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker licenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IReferralSystemService referralSystemService,
            IBusinessFeature giraffeDisplayCondition,
            IPackOffersFactory packOffersFactory,
            IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
            IWebPaymentAnalyticsSender paymentAnalyticsSender,
            IPaymentParametersBuilder paymentParametersBuilder)
        {
            _mp3Pack = mp3Pack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _licenseChecker = licenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
            _paymentParametersBuilder = paymentParametersBuilder;
        }

        /// <summary>
        /// Each call builds a new state machine, UI service and view model factories. Two wizards
        /// from one factory therefore never see each other's triggers or windows, although they
        /// still share the analytics and payment services.
        /// </summary>
        public IMp3PackSellingWizard CreateInstance()
        {
            // A single pair of text providers feeds both the regular and the discount view models,
            // so their wording stays consistent.
            var textFactory = new Mp3PackTextProvidersFactory();

            // These two providers are also handed to PackViewModelsFactory below, so the regular
            // offer forms and the discount form draw their text from the same instances.
            IPackFormsTextProvider packFormsTextProvider = textFactory.CreatePackFormsTextProvider();
            IPackFeaturesTextProvider packFeaturesTextProvider = textFactory.CreatePackFeaturesTextProvider();

            // Currency is read once per wizard, so the discount offer and its text use the same
            // value even if the provider changes later.
            Currency currency = _offerCurrencyProvider.GetCurrency();

            // The subscription prices provider must also implement IDiscountPriceProvider;
            // otherwise this cast throws InvalidCastException.
            IDiscountPriceProvider discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;

            // The regular offers come from the plain subscription prices provider and go only to
            // PackViewModelsFactory. The discount offer next to them is built separately and is
            // not taken from this list.
            var offers = _packOffersFactory.GetMp3PackOffers(_subscriptionPricesProvider);
            // The discount offer is always a lifetime subscription at the discount price, whatever
            // the regular offers contain.
            var offer = new Offer(discountPriceProvider.GetDiscountPrice(), Products.MediaConverter, PackType.Mp3Pack, OfferType.WithLifeTimeSubscription, currency, null, 0);

            // GetDiscountPrice is called here and again for the offer above. The price shown and
            // the price charged agree only if the provider returns the same value on both calls.
            var offerTextProvider =
                new GiraffeOfferTextProvider(
                    ResMonetization.CarambaForMp3Pack,
                    discountPriceProvider.GetDiscount(),
                    discountPriceProvider.GetDiscountPrice(),
                    currency.ToCurrencySign());
            // This factory holds the single discount offer built above. The wizard reaches it only
            // through the UI service's ShowDiscountOffer, which runs after the display condition
            // passes.
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(
                offer,
                offerTextProvider,
                packFormsTextProvider);

            // The wizard's PackSaleUiService property casts this object to IPackSaleUiServiceSpy,
            // so the type built here must implement that interface.
            var packSaleUiService = new PackSaleUiService(
                new PackViewModelsFactory(
                    _keyValidationTextProvider,
                    packFormsTextProvider,
                    packFeaturesTextProvider,
                    _offerDesignProvider,
                    discountOfferViewModelFactory,
                    offers),
                _navigator,
                _dialogShower);

            // The wizard's constructor subscribes to every event of this state machine and calls
            // InitializeViewModels on the UI service. Passing in a machine or UI service that
            // another wizard already used would therefore attach a second set of handlers. The
            // machine starts in Initial, and Start moves it on: the offer for a pack that is not
            // installed, or the installed key window for one that is. The payment parameters
            // builder comes before the card cart factory here because the wizard constructor
            // declares them in that order.
            return new Mp3PackSellingWizard(
                _mp3Pack,
                _licenseChecker,
                new Monetization.Packs.Mp3Pack.Mp3PackStateMachine(
                    _executor,
                    Mp3PackSellingState.Initial),
                packSaleUiService,
                _keyActivationStatisticsSender,
                _analytics,
                _payPalPaymentSystem,
                _reactivateKeyService,
                _referralSystemService,
                _giraffeDisplayCondition,
                _offerAnalyticsSender,
                _discountOfferAnalyticsSender,
                _paymentParametersBuilder,
                _stripeShoppingCartViewModelFactory,
                _paymentAnalyticsSender);
        }
    }
}
