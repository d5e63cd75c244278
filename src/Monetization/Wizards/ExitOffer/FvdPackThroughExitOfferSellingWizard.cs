/*
 * Runs an exit offer sale for a pack by turning UI clicks into triggers on a state machine and
 * then acting on the events that machine raises. Clicks come in through the Handle methods, and
 * each one fires a trigger. The machine's transitions come back as events, and the handlers
 * subscribed to them show screens, start payments, activate keys and send analytics. Start must be
 * called to fire the opening trigger, and it does so only while the pack is not installed. The
 * application string decides which card payment route is taken and whether some analytics events
 * are sent.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.FVC.SplitTests.MegaPackEverywhere;
using Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using DravotoCommon.MultiArchitecture;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.ExitOffer
{
    public class FvdPackThroughExitOfferSellingWizard : IPackThroughExitOfferSellingWizard, IOfferResultHandler,
        ICloseHandler, IEnterKeyResultHandler, IPackThroughExitOfferSellingWizardSpy
    {
        private readonly IPack _sellingPack;
        private readonly IAnalytics _analytics;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IExitOfferSaleStateMachine _stateMachine;
        private readonly IExitOfferSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IPaymentSystem _stripePaymentSystem;
        private readonly IDotNetFrameworkVersionChecker _dotNetFrameworkVersionChecker;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;
        /// <summary>
        /// Compared against "FVC". Any other value, such as the "FVD" passed by the factory, skips
        /// the Stripe route and the FVC-only payment-button events.
        /// </summary>
        private string _application;

        public FvdPackThroughExitOfferSellingWizard(IPack sellingPack, IAnalytics analytics,
            ILicenseChecker licenseChecker, IExitOfferSaleStateMachine stateMachine,
            IExitOfferSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem, IPaymentSystem stripePaymentSystem,
            IDotNetFrameworkVersionChecker dotNetFrameworkVersionChecker,
            ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService, IExitOfferEventsFactory exitOfferEventsFactory, string application)
        {
            _sellingPack = sellingPack;
            _analytics = analytics;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _stripePaymentSystem = stripePaymentSystem;
            _dotNetFrameworkVersionChecker = dotNetFrameworkVersionChecker;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;

            // The wizard passes itself for both arguments because it implements the offer, close
            // and key-entry handler interfaces. This call comes before the machine events are
            // wired, so the view models are set up before any handler asks the UI service to show
            // a screen.
            _packSaleUiService.InitializeViewModels(this, this);

            // None of these subscriptions is ever removed, so the machine keeps a reference to
            // this wizard for as long as the machine is alive.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The lambdas read the wizard's own event at the moment the machine raises it.
            // Handlers attached to Completed or OfferDeclined after construction are therefore
            // still notified, and the null-conditional call does nothing when none are attached.
            _stateMachine.Completed += () =>
            {
                Completed?.Invoke();
            };
            _stateMachine.OfferDeclined += () =>
            {
                OfferDeclined?.Invoke();
            };

            _reactivateKeyService = reactivateKeyService;
            _exitOfferEventsFactory = exitOfferEventsFactory;
            _application = application;
        }

        public event Action Completed;
        public event Action OfferDeclined;
        /// <summary>
        /// OfferAccepted is raised by the payment handlers themselves, not forwarded from the
        /// machine. It fires just before a payment system is asked to pay.
        /// </summary>
        public event Action OfferAccepted;

        public ExitOfferSellingState State => _stateMachine.CurrentState;

        /// <summary>
        /// The cast throws InvalidCastException if the injected UI service does not also implement
        /// the spy interface.
        /// </summary>
        public IExitOfferSaleUiServiceSpy PackSaleUiService => (IExitOfferSaleUiServiceSpy)_packSaleUiService;

        /// <summary>
        /// The closed analytics event is sent before the trigger is fired, whatever state the
        /// machine is in.
        /// </summary>
        public void HandleClose()
        {
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelClosedEvent());
            _stateMachine.Fire(ExitOfferStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Reactivation bypasses the state machine. On success it activates the pack, reports the
        /// activation and closes the key dialog directly, so no success-dialog trigger is fired. On
        /// failure nothing happens at all.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _sellingPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            // This wizard has no free-key link, so any call throws. The trial wizard ignores the
            // same call instead.
            throw new NotSupportedException();
        }

        /// <summary>
        /// When the pack is already installed, Start does nothing: no opened event is sent and the
        /// machine receives no trigger.
        /// </summary>
        public void Start()
        {
            if (!_sellingPack.IsInstalled)
            {
                _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelOpenedEvent());
                _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferShow);
            }
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            SendMegaPackEverywhereShowOfferEvent();
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// Sends only when the MegaPackEverywhere split test was added, and tags the event with the
        /// group it was assigned.
        /// </summary>
        private void SendMegaPackEverywhereShowOfferEvent()
        {
            if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>())
            {
                var splitTestGroup = SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>();
                _analytics.HandleEvent(new ShowOfferEvent(splitTestGroup));
            }
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        /// <summary>
        /// Each payment attempt gets a fresh Guid in its PaymentInfo. The UrlOpened trigger is
        /// fired last, so the machine advances only after Pay returns. For example, with "FVC",
        /// MegaPackEverywhere added and RemoveLogoAndSpeedUp in Disabled, four analytics events are
        /// sent. With "FVD" and neither test added, only the King level PayPal click event is sent.
        /// </summary>
        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            OfferAccepted?.Invoke();

            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelPayPalUnlimitedClickEvent());
            if (_application.Equals("FVC"))
            {
                _analytics.HandleEvent(new ClickPaymentButtonEvent("Exit Offer Gold Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()));
            }
            SendMegaPackEverywherePaySelectedEvent("paypal");

            if (IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault())
            {
                _analytics.HandleEvent(new ClickPayWithPayPalButtonEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            }

            _stateMachine.Fire(ExitOfferStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// Returns true only when the experiment was added and its group is Disabled. A missing
        /// test or any other group gives false.
        /// </summary>
        private static bool IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault()
        {
            return SplitTests.WasAdded<RemoveLogoAndSpeedUpSplitTest>()
                && SplitTests.GetSplitTestGroupFor<RemoveLogoAndSpeedUpSplitTest>() ==
                RemoveLogoAndSpeedUpSplitTest.Groups.Disabled;
        }

        /// <summary>
        /// With "FVC" and .NET 4.5 or higher, the Stripe route sends its cart and payment-button
        /// events and skips the FastSpring click and pay-selected events. The null-conditional
        /// skips the Stripe payment when none was injected. For "FVD", &amp;&amp; stops before the
        /// version check, so the FastSpring route is always taken.
        /// </summary>
        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            OfferAccepted?.Invoke();

            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            if (_application.Equals("FVC") && _dotNetFrameworkVersionChecker.IsVersion45OrHigherInstalled)
            {
                _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
                _stripePaymentSystem?.Pay(paymentInfo);
                _analytics.HandleEvent(new ClickPaymentButtonEvent("Exit Offer Gold Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString()));
            }
            else
            {
                UrlFastspringOpeningInternal(paymentInfo);
            }

            // Unlike the PayPal counterpart, this card-button event also requires the application
            // to be "FVC".
            if (_application.Equals("FVC") && IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault())
            {
                _analytics.HandleEvent(new ClickPayWithCardButtonEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            }

            _stateMachine.Fire(ExitOfferStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// Uses the in-app FastSpring system when the checker reports compatible and the regular
        /// one otherwise. The FastSpring click event and the "fastspring" pay-selected event are
        /// sent in both cases.
        /// </summary>
        private void UrlFastspringOpeningInternal(PaymentInfo paymentInfo)
        {
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelFastSpringUnlimitedClickEvent());
            SendMegaPackEverywherePaySelectedEvent("fastspring");
        }

        private void SendMegaPackEverywherePaySelectedEvent(string paymentSystem)
        {
            if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>())
            {
                var splitTestGroup = SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>();
                _analytics.HandleEvent(new PaySelectedEvent(splitTestGroup, paymentSystem));
            }
        }

        /// <summary>
        /// Every key change is validated. The result goes to the reactivate service first and then
        /// to the UI, so both see the same validation result.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            var validationResult = _licenseChecker.CheckKey(e.Key, true);

            _reactivateKeyService.HandleKeyValidationResult(validationResult);

            _packSaleUiService.ApplyKeyValidationResult(validationResult);
        }

        /// <summary>
        /// The key is activated exactly as given, and this handler does no validation of its own.
        /// The success trigger is fired before the enter-key screen is closed.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _sellingPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(ExitOfferStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        /// <summary>
        /// Shows the installed-key screen, passing along the key carried in the event args.
        /// </summary>
        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }
    }
}
