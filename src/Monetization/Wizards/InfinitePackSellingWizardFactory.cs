/*
 * Builds a ready-to-use InfinitePackSellingWizard on each CreateInstance call. The dependencies
 * stored by the constructor are shared by every wizard it builds. CreateInstance reads the
 * currency and both prices at call time and makes the two offers. It feeds them, with the Infinite
 * text providers, the default design and the stub discount factory, into PackViewModelsFactory.
 * That factory is wrapped in a PackSaleUiService, which the wizard receives along with an
 * InfinitePackStateMachine driven by the shared executor.
 */
using System.Collections.Generic;
using Analytics;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Wizards
{
    /// <summary>
    /// Builds the Infinite pack wizard: a one-year and an unlimited offer, no discount offer, and
    /// the audio length barrier. Each call makes its own offers, state machine and UI service.
    /// </summary>
    public class InfinitePackSellingWizardFactory : IInfinitePackSellingWizardFactory
    {
        /// <summary>
        /// These are held for the factory's lifetime. Payment systems, license checker, analytics,
        /// statistics sender and reactivation service are the same objects in every wizard created.
        /// </summary>
        private readonly IPack _infinitePack;
        private readonly INavigator _navigator;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IOneYearPriceProvider _oneYearPriceProvider;
        private readonly IUnlimitedPriceProvider _unlimitedPriceProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _licenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;

        /// <summary>
        /// Only stores the arguments. Nothing is checked or called here, so currency and price
        /// lookups wait until CreateInstance.
        /// </summary>
        public InfinitePackSellingWizardFactory(IPack infinitePack,
                                                INavigator navigator,
                                                IOfferCurrencyProvider offerCurrencyProvider,
                                                IOneYearPriceProvider oneYearPriceProvider,
                                                IUnlimitedPriceProvider unlimitedPriceProvider,
                                                IKeyValidationTextProvider keyValidationTextProvider,
                                                ILicenseChecker licenseChecker,
                                                INotifyDialogShower dialogShower,
                                                IExecutor executor,
                                                IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                                IAnalytics analytics,
                                                IPaymentSystem payPalPaymentSystem,
                                                IPaymentSystem fastSpringPaymentSystem,
                                                IReactivateKeyService reactivateKeyService)
        {
            _infinitePack = infinitePack;
            _navigator = navigator;
            _offerCurrencyProvider = offerCurrencyProvider;
            _oneYearPriceProvider = oneYearPriceProvider;
            _unlimitedPriceProvider = unlimitedPriceProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _licenseChecker = licenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
        }

        public IInfinitePackSellingWizard CreateInstance()
        {
            // The currency is read once and given to both offers, so they always share a currency.
            // Prices are also read per call, so a later wizard picks up changed prices.
            Currency currency = _offerCurrencyProvider.GetCurrency();
            // The OfferType values set here, OneYear and Unlimited, are the two cases the wizard's
            // payment handlers send click events for.
            IEnumerable<IOffer> offers = new IOffer[]
            {
                new Offer(_oneYearPriceProvider.GetOneYearPrice(), Products.InfinitePackOneYear, PackType.Infinite, OfferType.OneYear, currency),
                new Offer(_unlimitedPriceProvider.GetUnlimitedPrice(), Products.InfinitePackUnlimited, PackType.Infinite, OfferType.Unlimited, currency)
            };
            IPackFormsTextProvider packFormsTextProvider = new InfinitePackFormsTextProvider();
            // The offers built above go straight into the view model factory; the wizard never
            // receives them as a separate argument.
            PackViewModelsFactory packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider,
                                                                                    packFormsTextProvider,
                                                                                    new InfinitePackFeaturesTextProvider(),
                                                                                    new DefaultOfferDesignProvider(),
                                                                                    DiscountOfferViewModelFactory.GetStub(),
                                                                                    offers,
                                                                                    false);
            // The navigator and dialog shower are shared, but the UI service is new. The wizard's
            // constructor then calls InitializeViewModels on it.
            PackSaleUiService packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);
            // Each wizard gets a new state machine, built on the shared executor, and a new
            // barrier view model with the audio duration text provider.
            return new InfinitePackSellingWizard(_infinitePack,
                                                 _licenseChecker,
                                                 new InfinitePackStateMachine(_executor),
                                                 packSaleUiService,
                                                 _keyActivationStatisticsSender,
                                                 _analytics,
                                                 _payPalPaymentSystem,
                                                 _fastSpringPaymentSystem,
                                                 _reactivateKeyService,
                                                 new AudioDurationConstraintPopupViewModel(new AudioDurationConstraintTextProvider()));
        }
    }
}
