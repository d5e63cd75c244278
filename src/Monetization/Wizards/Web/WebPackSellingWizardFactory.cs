/*
 * Assembles a complete web pack sale wizard from the services the factory holds. CreateInstance
 * turns the price providers into the regular web pack offers plus one discount offer, wraps those
 * in text providers and view model factories, and hands them to a new PackSaleUiService. The UI
 * service and a new WebPackStateMachine are then passed, along with the stored services, to a
 * WebPackSellingWizard, which wires them together in its own constructor. The caller receives the
 * wizard unstarted.
 */
using Analytics;

using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;

using Monetization.Packs;
using Monetization.Packs.Web;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.ViewModels;
using Common.Features;

namespace Monetization.Wizards.Web
{
    /// <summary>
    /// Builds a new wizard on every call. The state machine, UI service and view models are created
    /// fresh, so runs share only the injected services and the pack.
    /// </summary>
    public class WebPackSellingWizardFactory: IWebPackSellingWizardFactory
    {
        /// <summary>
        /// The same pack instance goes to every wizard this factory creates, so all runs activate
        /// keys on one pack.
        /// </summary>
        private readonly IPack _webPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        /// <summary>
        /// Passed to each wizard as its license checker, where it validates keys as the user types.
        /// </summary>
        private readonly ILicenseChecker _webPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Used only to build each new state machine, so every wizard's state machine runs on this
        /// one executor.
        /// </summary>
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Not read by the factory, so the discount offer is built even when the condition fails;
        /// the wizard checks it only when the discount offer is about to show.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        /// <summary>
        /// Only stores its arguments and checks none of them. The wizard calls the key activation
        /// and payment analytics senders with null-conditional calls, so those two may be null; any
        /// other null surfaces only once CreateInstance or the wizard uses it.
        /// </summary>
        public WebPackSellingWizardFactory(
            IPack webPack,
            INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker webPackLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor asyncExecutor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IPackOffersFactory packOffersFactory,
            IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _webPack = webPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _webPackLicenseChecker = webPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        /// <summary>
        /// Creation order follows the data: currency and discount price first, then the offers,
        /// then the text providers and view model factories, then the UI service that wraps them,
        /// and finally the state machine and wizard.
        /// </summary>
        public IWebPackSellingWizard CreateInstance()
        {
            // Both text providers are new for each call. The forms text provider is handed to the
            // discount view model factory and to the pack view models factory, so both offer
            // windows draw their form texts from the same instance.
            var webPackFormsTextProvider = new WebPackFormsTextProvider();
            var webPackFeaturesTextProvider = new WebPackFeaturesTextProvider();
            // Read once, so the discount offer and its text use the same currency.
            var currency = _offerCurrencyProvider.GetCurrency();
            // Throws InvalidCastException unless the subscription prices provider also implements
            // IDiscountPriceProvider.
            var discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            // Built from the plain subscription prices; the discount offer is not among these
            // offers.
            var webPackOffers = _packOffersFactory.GetWebPackOffers(_subscriptionPricesProvider);
            // The discount offer sells GiraffeBundle at the discount price and is kept apart from
            // the regular web pack offers.
            var discountOffer = new Offer(discountPriceProvider.GetDiscountPrice(), Products.GiraffeBundle, PackType.WebPack, OfferType.Discount, currency, null, 0);
            // The discount price is read again for the text. The provider must return the same
            // value both times, or the shown price differs from the offer's price.
            var discountOfferTextProvider = new GiraffeOfferTextProvider(Monetization.Resources.Monetization.CarambaForWebPack, discountPriceProvider.GetDiscount(), discountPriceProvider.GetDiscountPrice(), currency.ToCurrencySign());
            // Combines the discount offer with its price text and the shared form texts.
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(discountOffer, discountOfferTextProvider, webPackFormsTextProvider);
            // Receives the discount view model factory alongside the regular offers, so a single
            // UI service can show both offer windows.
            var packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider, webPackFormsTextProvider, webPackFeaturesTextProvider, _offerDesignProvider, discountOfferViewModelFactory, webPackOffers, false, null);
            // One UI service per wizard, so open windows and view models never carry over between
            // runs.
            var packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);
            // Starts in Initial; nothing appears until the wizard's Start fires OfferShow.
            var webPackStateMachine = new WebPackStateMachine(_asyncExecutor, WebPackSellingState.Initial);

            // The wizard's constructor initializes the view models and subscribes to the state
            // machine, so the returned object is fully wired but still needs its Start call.
            return new WebPackSellingWizard(_webPack, _webPackLicenseChecker, webPackStateMachine, packSaleUiService,
                _keyActivationStatisticsSender, _analytics, _payPalPaymentSystem, _reactivateKeyService, _giraffeDisplayCondition,
                _offerAnalyticsSender, _discountOfferAnalyticsSender, _stripeShoppingCartViewModelFactory, _paymentAnalyticsSender);
        }
    }
}
