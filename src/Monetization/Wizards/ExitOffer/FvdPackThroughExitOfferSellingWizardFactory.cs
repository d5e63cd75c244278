/*
 * Builds exit offer wizards set up for "FVD". Each CreateInstance call reads the current currency
 * and unlimited price, wraps them in a single unlimited offer, and builds a fresh UI service and
 * state machine around that offer. The pack, the payment systems and the other services held by
 * the factory are shared by every wizard it creates.
 */
using System.Collections.Generic;
using Analytics;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using DravotoCommon.MultiArchitecture;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;

namespace Monetization.Wizards.ExitOffer
{
    public class FvdPackThroughExitOfferSellingWizardFactory : IPackThroughExitOfferSellingWizardFactory
    {
        private readonly IPack _pack;
        private readonly Products _product;
        private readonly IAnalytics _analytics;
        private readonly INavigator _navigator;
        private readonly IUnlimitedPriceProvider _unlimitedPriceProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _premiumPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;

        public FvdPackThroughExitOfferSellingWizardFactory(IPack pack, Products product, IAnalytics analytics,
            INavigator navigator, IUnlimitedPriceProvider unlimitedPriceProvider,
            IOfferCurrencyProvider offerCurrencyProvider, IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker premiumPackLicenseChecker, INotifyDialogShower dialogShower, IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender, IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem, IReactivateKeyService reactivateKeyService, IExitOfferEventsFactory exitOfferEventsFactory)
        {
            _pack = pack;
            _product = product;
            _analytics = analytics;
            _navigator = navigator;
            _unlimitedPriceProvider = unlimitedPriceProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _premiumPackLicenseChecker = premiumPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _exitOfferEventsFactory = exitOfferEventsFactory;
        }

        public IPackThroughExitOfferSellingWizard CreateInstance()
        {
            // Currency and price are read on each call, so two wizards made at different times can
            // show different prices.
            var currency = _offerCurrencyProvider.GetCurrency();
            // The offer is typed as Unlimited with PackType.Free. It is the only entry in the list
            // handed to the view models factory.
            var unlimitedOffer = new Offer(_unlimitedPriceProvider.GetUnlimitedPrice(), _product, PackType.Free,
                OfferType.Unlimited, currency);
            var offers = new List<IOffer>
            {
                unlimitedOffer
            };
            var offerTextProvider = new KingLevelFormsTextProvider();
            // The view models factory receives the key-validation texts, the King level form texts
            // and the offer list, and the UI service uses it together with the navigator and
            // dialog shower.
            var exitOfferSaleUiService = new ExitOfferSaleUiService(
                new KingLevelExitOfferSaleViewModelsFactory(_keyValidationTextProvider, offerTextProvider, offers),
                _navigator, _dialogShower);

            // Each wizard gets its own state machine, so no state is shared between instances.
            // Null is passed for the in-app FastSpring and Stripe systems. With "FVD", the wizard
            // never takes the Stripe route, and it uses the in-app system only if the supplied
            // checker reports compatible. The version checker is the shared Instance.
            return new FvdPackThroughExitOfferSellingWizard(_pack, _analytics, _premiumPackLicenseChecker,
                new ExitOfferSaleStateMachine(_executor), exitOfferSaleUiService, _keyActivationStatisticsSender,
                _payPalPaymentSystem, _fastSpringPaymentSystem, null, null, DotNetFrameworkVersionChecker.Instance,
                new AlwaysNotCompatibleCompatibilityChecker(), _reactivateKeyService, _exitOfferEventsFactory, "FVD");
        }
    }
}
