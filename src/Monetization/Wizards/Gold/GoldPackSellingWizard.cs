/*
 * Runs one gold pack sale session by turning UI callbacks into state machine triggers and handling
 * the events the state machine raises. Each public Handle method and Start fires a
 * GoldPackStateMachineTrigger, and the private handlers subscribed in the constructor do the work:
 * showing dialogs through the UI service, activating keys, starting PayPal or Stripe payments, and
 * sending analytics. Several analytics handlers read State while the event is being handled to
 * tell discount-offer flows from regular ones. A per-source "fvc_gold_pack_from" payment parameter
 * is set when the offer is shown and removed when the state machine completes.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents;
using Analytics.Events.ShoppingCartEvents;
using Common.Features;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Gold;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.ViewModels;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.Gold
{
    public class GoldPackSellingWizard : IGoldPackSellingWizard,
                                         IOfferResultHandler,
                                         ICloseHandler,
                                         IEnterKeyResultHandler,
                                         IPackSellingWizardSpy,
                                         IStripeShoppingCartHandler
    {
        private const string FvcGoldPackFromString = "fvc_gold_pack_from";
        /// <summary>
        /// Cast of the injected UI service to its spy interface; it throws InvalidCastException if
        /// the service passed in does not implement IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

        /// <summary>
        /// One id per wizard instance, attached to every show-wizard and giraffe show-form
        /// analytics event so that they can be grouped by session.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();
        private readonly IPack _goldPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IGoldPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;

        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly GoldPackPurchaseFormSource _purchaseFormSource;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
        /// <summary>
        /// Set each time the Stripe cart opens and kept so that a later close event can pass the
        /// same view model back to the UI service; it stays null until the first opening.
        /// </summary>
        private IStripeShoppingCartViewModel _stripeShoppingCartViewModel;

        public GoldPackSellingWizard(IPack goldPack,
                                     ILicenseChecker licenseChecker,
                                     IGoldPackStateMachine stateMachine,
                                     IPackSaleUiService packSaleUiService,
                                     IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                     IAnalytics analytics,
                                     IPaymentSystem payPalPaymentSystem,
                                     IReactivateKeyService reactivateKeyService,
                                     IReferralSystemService referralSystemService,
                                     IBusinessFeature giraffeDisplayCondition,
                                     GoldPackPurchaseFormSource purchaseFormSource,
                                     IPaymentParametersBuilder paymentParametersBuilder,
                                     IOfferAnalyticsSender offerAnalyticsSender,
                                     IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
                                     IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
                                     IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _goldPack = goldPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;

            // The wizard passes itself for both handler parameters, so the view models' callbacks
            // come back to the Handle methods below.
            _packSaleUiService.InitializeViewModels(this, this);

            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
            _stateMachine.StripeShoppingCartOpening += StripeShoppingCartOpening;
            _stateMachine.ReferalUrlOpening += ReferalUrlOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.CloseStripeShoppingCart += StateMachineOnCloseStripeShoppingCart;
            _stateMachine.StripeShoppingCartPayButtonClicked += StripeShoppingCartPayButtonClicked;
            _stateMachine.StripeShoppingCartPaymentProcessSuccessful += StripeShoppingCartPaymentProcessSuccessful;
            _stateMachine.PayPalTabOpened += PayPalTabOpened;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;

            // The lambda reads _paymentParametersBuilder when Completed fires, not now, so
            // assigning that field further down is enough as long as the state machine does not
            // complete during construction. The source parameter is removed only if it was set,
            // which matches the default branch in SendShowOfferEvent setting nothing.
            _stateMachine.Completed += () =>
            {
                if (Completed != null)
                {
                    Completed();
                }

                if (_paymentParametersBuilder.IsExistsAdditionalParameter(FvcGoldPackFromString))
                {
                    _paymentParametersBuilder.RemoveAdditionalParameter(FvcGoldPackFromString);
                }
            };

            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;

            _giraffeDisplayCondition = giraffeDisplayCondition;
            _purchaseFormSource = purchaseFormSource;
            _paymentParametersBuilder = paymentParametersBuilder;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public event Action Completed;
        public GoldPackSellingState State
        {
            get { return _stateMachine.CurrentState; }
        }

        /// <summary>
        /// Passed to the PayPal one-year and unlimited click events so they carry whether the sale
        /// began from the custom watermark.
        /// </summary>
        private bool IsPurchaseFromCustomWatermark
        {
            get { return _purchaseFormSource == GoldPackPurchaseFormSource.FromCustomWatermark; }
        }

        /// <summary>
        /// Opens PayPal payment under a fresh payment session id. The analytics step runs before
        /// ShoppingCartOpened is fired because it branches on State, and the trigger may move the
        /// machine to another state.
        /// </summary>
        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            _stateMachine.Fire(GoldPackStateMachineTrigger.ShoppingCartOpened);
        }

        /// <summary>
        /// Unlike the PayPal path, fires no trigger here; the cart view model is stored for
        /// StateMachineOnCloseStripeShoppingCart and the Stripe callbacks drive the state machine
        /// later. A null payment analytics sender just skips that send.
        /// </summary>
        private void StripeShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            SendAnalyticsOnStripeButtonClicked(offerAcceptedEventArgs);
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            _stripeShoppingCartViewModel = _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);
            _packSaleUiService.ShowStripeShoppingCart(_stripeShoppingCartViewModel, this);
        }

        private void ReferalUrlOpening(object sender, KeyChangedEventArgs e)
        {
            _analytics.HandleEvent(new GetFreeKeyButtonPressedEvent(e.Key));
            _referralSystemService.NavigateToReferralPage();
            _stateMachine.Fire(GoldPackStateMachineTrigger.OpenedReferalUrl);
        }

        /// <summary>
        /// Validates the key as it is typed. The result is written to the outer local by the
        /// delegate, so the reactivate service and the UI see it only after
        /// ExecuteInDisabledKeyEnterContext has run that delegate.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult keyValidationResult = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => keyValidationResult = _licenseChecker.CheckKey(e.Key, isTypingInProgress: true));

            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Activates the pack with the accepted key, reports activation if a statistics sender was
        /// supplied (it may be null), then moves the state machine to the success dialog before
        /// closing the key entry window.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _goldPack.Activate(e.Key);

            if (_keyActivationStatisticsSender != null)
            {
                _keyActivationStatisticsSender.SendKeyActivation(e.Key);
            }

            _stateMachine.Fire(GoldPackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        /// <summary>
        /// Returns early when no Stripe cart was ever opened in this session, so there is no view
        /// model to close.
        /// </summary>
        private void StateMachineOnCloseStripeShoppingCart(object sender, EventArgs eventArgs)
        {
            if (_stripeShoppingCartViewModel == null)
            {
                return;
            }

            _packSaleUiService.CloseStripeShoppingCart(_stripeShoppingCartViewModel);
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            SendShowOfferEvent(PackType.Gold.ToString());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// When the discount feature condition is not applicable, the discount offer is skipped and
        /// the flow continues as if the user had clicked close.
        /// </summary>
        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.Gold.ToString());
                _packSaleUiService.ShowDiscountOffer();
            }
            else
            {
                HandleClose();
            }
        }

        public void HandleClose()
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.OfferStripeButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Bypasses the state machine: on successful reactivation it activates the pack and closes
        /// key entry directly, with no success-dialog trigger. A false result from TryReactivateKey
        /// leaves everything unchanged.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _goldPack.Activate(key);

                if (_keyActivationStatisticsSender != null)
                {
                    _keyActivationStatisticsSender.SendKeyActivation(key);
                }

                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, key);
        }

        /// <summary>
        /// Entry point that picks the first trigger. An installed pack goes straight to the
        /// installed-key view, carrying the current license key; otherwise the offer is shown.
        /// </summary>
        public void Start()
        {
            if (_goldPack.IsInstalled)
            {
                _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyInstalledShow, _goldPack.GetLicense().Key);
            }
            else
            {
                _stateMachine.Fire(GoldPackStateMachineTrigger.OfferShow);
            }
        }

        /// <summary>
        /// Sends the generic offer events, then a show event chosen by purchase source, and records
        /// the source as a payment parameter for later payments. For example FromDvd sends
        /// GoldPackShowWizardFromDvdEvent and sets "fvc_gold_pack_from" to "dvdmenu"; any unlisted
        /// source sends GoldPackShowWizardEvent and sets no parameter.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Gold Pack"));
            _offerAnalyticsSender.SendShowOfferEvent(packName);

            IEvent showEvent;
            switch (_purchaseFormSource)
            {
                case GoldPackPurchaseFormSource.FromMenu:
                    showEvent = new GoldPackShowWizardFromMenuEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_help_menu");
                    break;
                case GoldPackPurchaseFormSource.FromAds:
                    showEvent = new GoldPackShowWizardFromAdsEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_ads");
                    break;
                case GoldPackPurchaseFormSource.FromDvd:
                    showEvent = new GoldPackShowWizardFromDvdEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "dvdmenu");
                    break;
                case GoldPackPurchaseFormSource.FromConversion:
                    showEvent = new GoldPackShowWizardFromConversionEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_conversion");
                    break;
                case GoldPackPurchaseFormSource.FromCustomWatermark:
                    showEvent = new GoldPackShowWizardFromCustomWatermarkEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_custom_watermark");
                    break;
                default:
                    showEvent = new GoldPackShowWizardEvent(_wizardSessionId);
                    break;
            }
            _analytics.HandleEvent(showEvent);
        }

        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Gold Pack"));
            _analytics.HandleEvent(new GiraffeGoldPackShowFormEvent(_wizardSessionId));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
        }

        /// <summary>
        /// Separate branches for the discount and regular PayPal cart states. In the regular state
        /// only one-year and unlimited offers get a type-specific click event, but every offer type
        /// gets the pay-selected event; the payment button event is labelled "Giraffe Gold Pack"
        /// only in the discount state, channel "PP".
        /// </summary>
        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            if (State == GoldPackSellingState.OpenPayPalShoppingCartFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeGoldPackPayPalClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal");
            }

            if (State == GoldPackSellingState.OpenPayPalShoppingCart)
            {
                if (offerAcceptedEventArgs.Offer.Type == OfferType.OneYear)
                {
                    _analytics.HandleEvent(new GoldPackPayPalOneYearClickEvent(IsPurchaseFromCustomWatermark));
                }
                else if (offerAcceptedEventArgs.Offer.Type == OfferType.Unlimited)
                {
                    _analytics.HandleEvent(new GoldPackPayPalUnlimitedClickEvent(IsPurchaseFromCustomWatermark));
                }
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal");
            }

            ClickPaymentButtonEvent clickPaymentButtonEvent = (State == GoldPackSellingState.OpenPayPalShoppingCartFromDiscount)
                ? new ClickPaymentButtonEvent("Giraffe Gold Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Gold Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);

            if (IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault())
            {
                _analytics.HandleEvent(new ClickPayWithPayPalButtonEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            }
        }

        /// <summary>
        /// True only when the split test has been added and this client is in its Disabled group;
        /// if the test was never added, the extra button events are not sent.
        /// </summary>
        private static bool IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault()
        {
            return
                SplitTests.WasAdded<RemoveLogoAndSpeedUpSplitTest>() &&
                SplitTests.GetSplitTestGroupFor<RemoveLogoAndSpeedUpSplitTest>() == RemoveLogoAndSpeedUpSplitTest.Groups.Disabled;
        }

        /// <summary>
        /// Shows and click events for card payment; "Giraffe Gold Pack" is used only when the state
        /// is StripeShoppingCartFromDiscount, otherwise "Gold Pack".
        /// </summary>
        private void SendAnalyticsOnStripeButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            ClickPaymentButtonEvent clickPaymentButtonEvent = (State == GoldPackSellingState.StripeShoppingCartFromDiscount)
                ? new ClickPaymentButtonEvent("Giraffe Gold Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Gold Pack", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);

            if (IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault())
            {
                _analytics.HandleEvent(new ClickPayWithCardButtonEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            }
        }

        /// <summary>
        /// Fires the same trigger as HandlePayWithPayPal, so both entry points lead to the same
        /// transition.
        /// </summary>
        public void HandlePayWithPayPalButtonClicked(IOffer offer)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        /// <summary>
        /// The Stripe cart callbacks below only forward to the state machine as triggers, passing
        /// the payment info where there is one; the matching events are then handled by the private
        /// handlers above.
        /// </summary>
        void IStripeShoppingCartHandler.HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.PaymentProcessSuccessful, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.PayClicked, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePaymentProcessFail()
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.PaymentProcessFail);
        }

        void IStripeShoppingCartHandler.HandleCardPreCheckFail()
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.CardPreCheckFail);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabOpened(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.PayPalTabOpened, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabClosed()
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.PayPalTabClosed);
        }

        /// <summary>
        /// Reads State during the event to label the pay click as a discount or regular gold pack
        /// payment.
        /// </summary>
        private void StripeShoppingCartPayButtonClicked(object sender, PayButtonClickedEventArgs e)
        {
            var evt = State == GoldPackSellingState.StripeShoppingCartFromDiscount
                          ? new PayButtonClick("Giraffe Gold Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString())
                          : new PayButtonClick("Gold Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(evt);
        }

        private void StripeShoppingCartPaymentProcessSuccessful(object sender, SuccessfulPaymentEventArgs e)
        {
            var evt = State == GoldPackSellingState.StripeShoppingCartFromDiscount
                          ? new SuccessfulPayment("Giraffe Gold Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString())
                          : new SuccessfulPayment("Gold Pack", "Stripe", e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(evt);
        }

        /// <summary>
        /// Here the discount check is against OpenPayPalTabFromDiscount, the PayPal tab state, not
        /// the Stripe cart state.
        /// </summary>
        private void PayPalTabOpened(object sender, PayPalOpenedEventArgs e)
        {
            var evt = State == GoldPackSellingState.OpenPayPalTabFromDiscount
                          ? new PayPalOpened("Giraffe Gold Pack", e.PaymentInfo.Offer.Type.ToString())
                          : new PayPalOpened("Gold Pack", e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(evt);
        }
    }
}
