/*
 * Runs the sale flow for the Super Speed pack by turning UI callbacks into state machine triggers
 * and reacting to the machine's events by showing views, taking payments, activating keys and
 * sending analytics. User actions arrive through the public Handle methods and the explicit
 * IStripeShoppingCartHandler members, and each one only fires a trigger. The machine then raises
 * events that the constructor wired to the private handlers, which do the real work. Analytics
 * handlers read State to tell the discount path from the normal one, so they depend on the state
 * the machine is in when its event is raised.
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
using Monetization.Packs.SuperSpeed;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.ViewModels;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.SuperSpeed
{
    public class SuperSpeedPackSellingWizard : ISuperSpeedPackSellingWizard, IOfferResultHandler, ICloseHandler,
        IEnterKeyResultHandler, IPackSellingWizardSpy, IStripeShoppingCartHandler
    {
        /// <summary>
        /// The pack that gets activated with a key and whose install status and license decide
        /// where Start begins.
        /// </summary>
        private readonly IPack _superSpeedPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly ISuperSpeedPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        /// <summary>
        /// The cart created by the most recent Stripe opening, kept so the close event can close
        /// that same view model; it stays null until a Stripe cart has been opened.
        /// </summary>
        private IStripeShoppingCartViewModel _stripeShoppingCartViewModel;

        /// <summary>
        /// Exposes the UI service through its spy interface; the cast throws InvalidCastException
        /// if the injected service does not also implement IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy) _packSaleUiService;

        public SuperSpeedPackSellingWizard
        (
            IPack superSpeedPack
            , ILicenseChecker licenseChecker
            , ISuperSpeedPackStateMachine stateMachine
            , IPackSaleUiService packSaleUiService
            , IKeyActivationStatisticsSender keyActivationStatisticsSender
            , IAnalytics analytics
            , IPaymentSystem payPalPaymentSystem
            , IReactivateKeyService reactivateKeyService
            , IBusinessFeature giraffeDisplayCondition
            , IOfferAnalyticsSender offerAnalyticsSender
            , IDiscountOfferAnalyticsSender discountOfferAnalyticsSender
            , IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory
            , IWebPaymentAnalyticsSender paymentAnalyticsSender
        )
        {
            _superSpeedPack = superSpeedPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
            _paymentAnalyticsSender = paymentAnalyticsSender;

            // The wizard passes itself for both arguments, so the views created here report user
            // actions back into the Handle methods below.
            _packSaleUiService.InitializeViewModels(this, this);

            // Every machine event is routed to a handler in this class; a trigger fired before
            // these subscriptions would raise events with no handler.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.PayPalShoppingCartOpening += PayPalShoppingCartOpening;
            _stateMachine.StripeShoppingCartOpening += StripeShoppingCartOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.CloseStripeShoppingCart += StateMachineOnCloseStripeShoppingCart;
            _stateMachine.StripeShoppingCartPayButtonClicked += StripeShoppingCartPayButtonClicked;
            _stateMachine.StripeShoppingCartPaymentProcessSuccessful += StripeShoppingCartPaymentProcessSuccessful;
            _stateMachine.PayPalTabOpened += PayPalTabOpened;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // Relays the machine's completion to the wizard's own subscribers; the
            // null-conditional call makes completion harmless when nobody is listening.
            _stateMachine.Completed += () => Completed?.Invoke();
        }

        public event Action Completed;

        public SuperSpeedPackSellingState State => _stateMachine.CurrentState;

        private void ShowOffer(object sender, EventArgs e)
        {
            // PackType.SuperSpeed.ToString() gives the enum member name, "SuperSpeed", as the pack
            // name, while the analytics event below uses the literal "Super Speed".
            SendShowOfferEvent(PackType.SuperSpeed.ToString());
            _packSaleUiService.ShowOffer();
        }

        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            // When the discount offer is not applicable, the flow acts as if the user had clicked
            // close, so the machine moves on instead of stopping at a discount view that is never
            // shown.
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.SuperSpeed.ToString());
                _packSaleUiService.ShowDiscountOffer();
                return;
            }

            HandleClose();
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // A fresh Guid gives each PayPal attempt its own payment session id.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            // Analytics runs before the PayPalShoppingCartOpened trigger, so it reads State before
            // that trigger can move the machine on.
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.PayPalShoppingCartOpened);
        }

        private void StripeShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // The new session id goes to both the web payment analytics and the cart view model,
            // which ties the two to one attempt.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            SendAnalyticsOnPayWithCardButtonClicked(offerAcceptedEventArgs);
            // The sender may be null; then only the analytics is skipped and the cart still opens.
            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            // Replaces any earlier cart reference, so a later close acts only on the cart created
            // here.
            _stripeShoppingCartViewModel = _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);

            _packSaleUiService.ShowStripeShoppingCart(_stripeShoppingCartViewModel, this);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // The result is filled inside the callback; if the disabled context does not run the
            // callback, null goes on to the reactivation service and the UI.
            KeyValidationResult keyValidationResult = null;

            _packSaleUiService.ExecuteInDisabledKeyEnterContext(
                () => { keyValidationResult = _licenseChecker.CheckKey(e.Key, true); });

            // The reactivation service sees the result before the UI applies it.
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);

            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // The pack is activated before the success trigger fires, and the enter-key view is
            // closed only after that trigger.
            _superSpeedPack.Activate(e.Key);
            // Statistics are optional; a null sender skips them without blocking activation.
            if (_keyActivationStatisticsSender != null)
            {
                _keyActivationStatisticsSender.SendKeyActivation(e.Key);
            }

            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void StateMachineOnCloseStripeShoppingCart(object sender, EventArgs e)
        {
            // Nothing to close when no Stripe cart was ever opened.
            if(_stripeShoppingCartViewModel == null) return;

            _packSaleUiService.CloseStripeShoppingCart(_stripeShoppingCartViewModel);
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        /// <summary>
        /// Also called by ShowDiscountOffer when the discount is not applicable, so both paths
        /// share the CloseClicked transition.
        /// </summary>
        public void HandleClose()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferStripeButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Activates and closes the enter-key view only if reactivation succeeds; on failure
        /// nothing changes here. Unlike KeyEnterAccept, no state machine trigger is fired.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _superSpeedPack.Activate(key);
                if (_keyActivationStatisticsSender != null)
                {
                    _keyActivationStatisticsSender.SendKeyActivation(key);
                }

                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        public void Start()
        {
            // An installed pack starts at the installed-key view and shows its current license
            // key; any other pack starts at the offer.
            if (_superSpeedPack.IsInstalled)
            {
                _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyInstalledShow
                    , _superSpeedPack.GetLicense().Key);

                return;
            }

            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferShow);
        }

        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Super Speed", false));
            _offerAnalyticsSender.SendShowOfferEvent(packName, null);
        }

        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Super Speed", false));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName, null);
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // The event name depends on whether the cart was reached from the discount offer:
            // OpenPayPalShoppingCartFromDiscount gives "Giraffe Super Speed", any other state
            // gives "Super Speed".
            var clickEvent = State == SuperSpeedPackSellingState.OpenPayPalShoppingCartFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Super Speed",
                    "PP", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Super Speed",
                    "PP", offerAcceptedEventArgs.Offer.Type.ToString());

            _analytics.HandleEvent(clickEvent);

            // At most one pay-selected event is sent, the discount one or the normal one; in any
            // other state neither is sent.
            if (State == SuperSpeedPackSellingState.OpenPayPalShoppingCartFromDiscount)
            {
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer,
                    "paypal", null);
            }

            if (State == SuperSpeedPackSellingState.OpenPayPalShoppingCart)
            {
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer,
                    "paypal", null);
            }

            // This extra event is sent only while the split test named here is added and has put
            // this user in its Disabled group.
            if (IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault())
            {
                _analytics.HandleEvent(new ClickPayWithPayPalButtonEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            }
        }

        private static bool IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault()
        {
            // Reads the global SplitTests registry; a test that was never added counts as false
            // before its group is looked up.
            return SplitTests.WasAdded<RemoveLogoAndSpeedUpSplitTest>() &&
                   SplitTests.GetSplitTestGroupFor<RemoveLogoAndSpeedUpSplitTest>() ==
                   RemoveLogoAndSpeedUpSplitTest.Groups.Disabled;
        }

        private void SendAnalyticsOnPayWithCardButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Same naming rule as the PayPal path, keyed on StripeShoppingCartFromDiscount and
            // paired with "Stripe" as the payment method.
            var clickEvent = State == SuperSpeedPackSellingState.StripeShoppingCartFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Super Speed",
                    "Stripe", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Super Speed",
                    "Stripe", offerAcceptedEventArgs.Offer.Type.ToString());

            _analytics.HandleEvent(clickEvent);
            // Opening the card path sends the click event and also a cart-show event for the
            // offer's product.
            _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));

            if (IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault())
            {
                _analytics.HandleEvent(new ClickPayWithCardButtonEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
            }
        }

        private void StripeShoppingCartPayButtonClicked(object sender, PayButtonClickedEventArgs e)
        {
            // State tells the two paths apart again, and the offer type comes from the payment
            // info in the event, not from the original offer args.
            var stripeShoppingCartEvent = State == SuperSpeedPackSellingState.StripeShoppingCartFromDiscount
                ? new PayButtonClick("Giraffe Super Speed", "Stripe",
                    e.PaymentInfo.Offer.Type.ToString())
                : new PayButtonClick("Super Speed", "Stripe",
                    e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(stripeShoppingCartEvent);
        }

        private void StripeShoppingCartPaymentProcessSuccessful(object sender, SuccessfulPaymentEventArgs e)
        {
            var stripeShoppingCartEvent = State == SuperSpeedPackSellingState.StripeShoppingCartFromDiscount
                ? new SuccessfulPayment("Giraffe Super Speed",
                    "Stripe", e.PaymentInfo.Offer.Type.ToString())
                : new SuccessfulPayment("Super Speed", "Stripe",
                    e.PaymentInfo.Offer.Type.ToString());

            _analytics.HandleEvent(stripeShoppingCartEvent);
        }

        private void PayPalTabOpened(object sender, PayPalOpenedEventArgs e)
        {
            // The discount variant is chosen only in OpenPayPalTabFromDiscount.
            var payPalShoppingCartEvent = State == SuperSpeedPackSellingState.OpenPayPalTabFromDiscount
                ? new PayPalOpened("Giraffe Super Speed", e.PaymentInfo.Offer.Type.ToString())
                : new PayPalOpened("Super Speed", e.PaymentInfo.Offer.Type.ToString());
            _analytics.HandleEvent(payPalShoppingCartEvent);
        }

        void IStripeShoppingCartHandler.HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.PayClicked, paymentInfo);
        }

        /// <summary>
        /// Fires the same trigger as HandlePayWithPayPal, so a PayPal click from the Stripe cart
        /// goes down the same transition as one from the offer.
        /// </summary>
        public void HandlePayWithPayPalButtonClicked(IOffer offer)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        void IStripeShoppingCartHandler.HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.PaymentProcessSuccessful, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePaymentProcessFail()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.PaymentProcessFail);
        }

        void IStripeShoppingCartHandler.HandleCardPreCheckFail()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.CardPreCheckFail);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabOpened(IPaymentInfo paymentInfo)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.PayPalTabOpened, paymentInfo);
        }

        void IStripeShoppingCartHandler.HandlePayPalTabClosed()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.PayPalTabClosed);
        }
    }
}
