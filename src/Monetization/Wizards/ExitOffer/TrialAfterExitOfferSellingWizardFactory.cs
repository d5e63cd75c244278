/*
 * Stores the dependencies for the trial exit-offer wizard and turns them into a fresh wizard on
 * each CreateInstance call. The offer is built from fixed values and passed to a trial view-models
 * factory. That factory, the navigator and the dialog shower make up a new UI service. The
 * executor drives a new state machine, and the remaining dependencies go straight to the wizard.
 * No call order is needed beyond construction.
 */
using Analytics;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.ExitOffer
{
    /// <summary>
    /// Builds the trial wizard. The attribute ties this class to the lifetime of the trial
    /// experiment.
    /// </summary>
    [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
    public class TrialAfterExitOfferSellingWizardFactory : IPackThroughExitOfferSellingWizardFactory
    {
        private readonly IPack _pack;
        private readonly IAnalytics _analytics;
        private readonly INavigator _navigator;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// This is used only to build each wizard's state machine.
        /// </summary>
        private readonly IExecutor _executor;
        /// <summary>
        /// May be null, because the wizard calls it through a null-conditional, so a null sender
        /// just skips activation statistics.
        /// </summary>
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        /// <summary>
        /// The wizard calls the in-app system without a null check whenever the checker reports
        /// compatible, so these three must agree: a checker that can return true needs a non-null
        /// in-app system.
        /// </summary>
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly ILicenseChecker _megaPackLicenseChecker;

        public TrialAfterExitOfferSellingWizardFactory(IPack pack, IAnalytics analytics,
            INavigator navigator, IKeyValidationTextProvider keyValidationTextProvider, ILicenseChecker megaPackLicenseChecker,
            INotifyDialogShower dialogShower, IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender, IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem, ICompatibilityChecker inAppCompatibilityChecker,
            IReactivateKeyService reactivateKeyService)
        {
            _pack = pack;
            _analytics = analytics;
            _navigator = navigator;
            _keyValidationTextProvider = keyValidationTextProvider;
            _megaPackLicenseChecker = megaPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
        }

        /// <summary>
        /// Every call gives a new offer, UI service and state machine. Wizards from one factory
        /// share only the injected objects, such as the pack, the payment systems and the
        /// reactivation service.
        /// </summary>
        public IPackThroughExitOfferSellingWizard CreateInstance()
        {
            // Price and currency are fixed at 4.95 USD here rather than read from providers as in
            // the FVD factory.
            var offer = new Offer(4.95, Products.MKVirtualizer,
                PackType.MegaMKVirtualizer, OfferType.Trial, Currency.USD);
            // The view-models factory takes the single offer directly rather than a list of
            // offers.
            var exitOfferSaleUiService =
                new ExitOfferSaleUiService(new TrialAfterExitOfferViewModelsFactory(_keyValidationTextProvider, offer), _navigator, _dialogShower);

            // Keys typed in this wizard are checked by the mega pack licence checker. A new state
            // machine per wizard keeps handlers of earlier wizards off it.
            return new TrialAfterExitOfferSellingWizard(_pack, _analytics, _megaPackLicenseChecker, new ExitOfferSaleStateMachine(_executor),
                exitOfferSaleUiService, _keyActivationStatisticsSender, _fastSpringPaymentSystem,
                _inAppFastSpringPaymentSystem, _inAppCompatibilityChecker, _reactivateKeyService);
        }
    }
}
