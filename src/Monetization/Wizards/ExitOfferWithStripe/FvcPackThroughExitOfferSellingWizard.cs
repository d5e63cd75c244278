/*
 * Runs the exit-offer sale of a pack, with payment by PayPal, by card through a Stripe shopping
 * cart, or by entering a key. User actions arrive through the public Handle methods and the
 * IStripeShoppingCartHandler members, and each one only fires a trigger on the state machine. The
 * state machine then raises events that the private handlers subscribed in the constructor turn
 * into UI calls, payments, key activation and analytics. The wizard does not track state itself;
 * the State property reads it from the state machine, and the only data it keeps between calls is
 * the last opened shopping-cart view model.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.FVC.SplitTests.MegaPackEverywhere;
using Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents;
using Analytics.Events.ShoppingCartEvents;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.ExitOfferWithStripe;
using Monetization.Payments;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.ResultHandlers;
using Monetization.Packs.StripeExitOfferWithStripe;
using Monetization.ViewModels;
using Monetization.Wizards.ExitOffer;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.ExitOfferWithStripe
{
	public class FvcPackThroughExitOfferSellingWizard : IPackThroughExitOfferSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackThroughExitOfferSellingWizardSpy, IStripeShoppingCartHandler
	{
		private readonly IPack _sellingPack;
		private readonly IAnalytics _analytics;

		private readonly ILicenseChecker _licenseChecker;
		private readonly IStripeExitOfferSaleStateMachine _stateMachine;
		private readonly IExitOfferSaleUiService _packSaleUiService;
		private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
		private readonly IPaymentSystem _payPalPaymentSystem;
		private readonly IReactivateKeyService _reactivateKeyService;
		private readonly IExitOfferEventsFactory _exitOfferEventsFactory;
		/// <summary>
		/// Compared with "FVC" to decide whether the FVC-only payment-button analytics are sent.
		/// </summary>
		private readonly string _application;
		private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;
		private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
		/// <summary>
		/// Set only when the Stripe cart opens, and kept so the close event can close that same
		/// cart later; it stays null until then.
		/// </summary>
		private IStripeShoppingCartViewModel _stripeShoppingCartViewModel;

		/// <summary>
		/// Completed and OfferDeclined are raised only when the state machine raises its own events
		/// of the same names. OfferAccepted is raised by this class, and only when the PayPal URL
		/// is being opened.
		/// </summary>
		public event System.Action Completed;
		public event System.Action OfferDeclined;
		public event System.Action OfferAccepted;

		public StripeExitOfferSellingState State {
			get { return _stateMachine.CurrentState; }
		}

		/// <summary>
		/// The cast throws InvalidCastException if the injected UI service does not also implement
		/// IExitOfferSaleUiServiceSpy.
		/// </summary>
		public IExitOfferSaleUiServiceSpy PackSaleUiService {
			get { return (IExitOfferSaleUiServiceSpy)_packSaleUiService; }
		}

		public FvcPackThroughExitOfferSellingWizard(
			IPack sellingPack,
			IAnalytics analytics,
			ILicenseChecker licenseChecker,
			IStripeExitOfferSaleStateMachine stateMachine,
			IExitOfferSaleUiService packSaleUiService,
			IKeyActivationStatisticsSender keyActivationStatisticsSender,
			IPaymentSystem payPalPaymentSystem,
			IReactivateKeyService reactivateKeyService,
			IExitOfferEventsFactory exitOfferEventsFactory,
			string application,
			IWebPaymentAnalyticsSender paymentAnalyticsSender,
			IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory
		)
		{
			_sellingPack = sellingPack;
			_analytics = analytics;
			_licenseChecker = licenseChecker;
			_stateMachine = stateMachine;
			_packSaleUiService = packSaleUiService;
			_keyActivationStatisticsSender = keyActivationStatisticsSender;
			_payPalPaymentSystem = payPalPaymentSystem;

			// Passes this wizard as both handlers, so UI clicks return to the Handle methods
			// below.
			_packSaleUiService.InitializeViewModels(this, this);

			// These subscriptions are the only link from state changes to work, so a trigger whose
			// event has no handler here changes state without any visible effect.
			_stateMachine.OfferShow += ShowOffer;
			_stateMachine.EnterKeyShow += KeyEnter;
			_stateMachine.UrlPayPalOpening += UrlPayPalOpening;
			_stateMachine.StripeShoppingCartOpening += StripeShoppingCartOpening;
			_stateMachine.EnterKeyTyping += KeyEnterTyping;
			_stateMachine.EnterKeyAccept += KeyEnterAccept;
			_stateMachine.SuccessDialog += ShowSuccessDialog;
			_stateMachine.EnterKeyInstalled += EnterKeyInstalled;
			_stateMachine.StripeShoppingCartPayButtonClicked += StripeShoppingCartPayButtonClicked;
			_stateMachine.StripeShoppingCartPaymentProcessSuccessful += StripeShoppingCartPaymentProcessSuccessful;
			_stateMachine.PayPalTabOpened += PayPalTabOpened;
			_stateMachine.CloseStripeShoppingCart += StateMachineOnCloseStripeShoppingCart;
			_stateMachine.Completed += () => Completed?.Invoke();
			_stateMachine.OfferDeclined += () => OfferDeclined?.Invoke();

			_reactivateKeyService = reactivateKeyService;
			_exitOfferEventsFactory = exitOfferEventsFactory;
			_application = application;
			_paymentAnalyticsSender = paymentAnalyticsSender;
			_stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
		}

		/// <summary>
		/// The closed event is sent before the trigger fires, so it is recorded whatever the state
		/// machine does next.
		/// </summary>
		public void HandleClose()
		{
			_analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelClosedEvent());
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.CloseClicked);
		}

		public void HandleAlreadyHaveKey()
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.OfferAlreadyHaveKeyClicked);
		}

		public void HandlePayWithPayPal(IOffer offer)
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.OfferPayPalButtonClicked, offer);
		}

		public void HandlePayWithCard(IOffer offer)
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.OfferStripeButtonClicked, offer);
		}

		public void HandleKeyChanged(string key)
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.EnterKeyTyping, key);
		}

		public void HandleEnteredKeyAccept(string key)
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.EnterKeyAccept, key);
		}

		public void HandleGetKeyLink()
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.EnterKeyGetKey);
		}

		/// <summary>
		/// Does nothing when reactivation fails. On success it activates the pack and closes the
		/// key window directly, without firing a state machine trigger, unlike the accept path in
		/// KeyEnterAccept. The statistics sender may be null, and then no activation is reported.
		/// </summary>
		public void HandleReactivateKeyLink(string key)
		{
			if (_reactivateKeyService.TryReactivateKey(key)) {
				_sellingPack.Activate(key);
				_keyActivationStatisticsSender?.SendKeyActivation(key);
				_packSaleUiService.CloseEnterKey();
			}
		}

		public void HandleGetFreeKeyLink(string key)
		{
			// This wizard offers no free-key path, so every call throws.
			throw new NotSupportedException();
		}

		/// <summary>
		/// When the pack is already installed, nothing is shown and no event is raised.
		/// </summary>
		public void Start()
		{
			if (!_sellingPack.IsInstalled) {
				_analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelOpenedEvent());
				_stateMachine.Fire(StripeExitOfferStateMachineTrigger.OfferShow);
			}
		}

		private void ShowOffer(object sender, EventArgs e)
		{
			SendMegaPackEverywhereShowOfferEvent();
			_packSaleUiService.ShowOffer();
		}

		private void SendMegaPackEverywhereShowOfferEvent()
		{
			// The event goes out only when MegaPackEverywhereSplitTest was added, and it carries
			// the user's group in that test.
			if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>()) {
				SplitTestGroup splitTestGroup = SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>();
				_analytics.HandleEvent(new ShowOfferEvent(splitTestGroup));
			}
		}

		private void KeyEnter(object sender, EventArgs e)
		{
			_packSaleUiService.ShowEnterKey();
		}

		/// <summary>
		/// Order matters here: OfferAccepted is raised and the payment starts before the analytics,
		/// and UrlOpened is fired last so the state machine moves on only after the payment call
		/// has returned. Each payment gets a new Guid.
		/// </summary>
		private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
		{
			OfferAccepted?.Invoke();
			var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
			_payPalPaymentSystem.Pay(paymentInfo);

			_analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelPayPalUnlimitedClickEvent());
			if (_application.Equals("FVC")) {
				_analytics.HandleEvent(new ClickPaymentButtonEvent(
					"Exit Offer Gold Pack",
					"PP",
					offerAcceptedEventArgs.Offer.Type.ToString()
				));
			}
			SendMegaPackEverywherePaySelectedEvent(paymentSystem: "paypal");
			if (IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault()) {
				_analytics.HandleEvent(new ClickPayWithPayPalButtonEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
			}
			// Moves the state machine past the PayPal-opening step.
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.UrlOpened);
		}

		/// <summary>
		/// The same PaymentInfo, with its new Guid, feeds the analytics sender and the cart view
		/// model, so both refer to one payment session. Nothing is paid here; the payment starts
		/// when the cart reports a pay click.
		/// </summary>
		private void StripeShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
		{
			var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
			SendAnalyticsOnPayWithCardButtonClicked(offerAcceptedEventArgs);
			if (_application.Equals("FVC") && IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault()) {
				_analytics.HandleEvent(new ClickPayWithCardButtonEvent(offerAcceptedEventArgs.Offer.Product.ToString()));
			}
			_paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
			_stripeShoppingCartViewModel = _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);
			_packSaleUiService.ShowStripeShoppingCart(_stripeShoppingCartViewModel, this);
		}

		/// <summary>
		/// True only when RemoveLogoAndSpeedUpSplitTest was added and the user is in its Disabled
		/// group.
		/// </summary>
		private static bool IsRemoveLogoAndSpeedUpExperimentPlayedOutAsDefault()
		{
			return SplitTests.WasAdded<RemoveLogoAndSpeedUpSplitTest>() &&
				SplitTests.GetSplitTestGroupFor<RemoveLogoAndSpeedUpSplitTest>() == RemoveLogoAndSpeedUpSplitTest.Groups.Disabled;
		}

		private void SendMegaPackEverywherePaySelectedEvent(string paymentSystem)
		{
			if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>())
			{
				SplitTestGroup splitTestGroup = SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>();
				_analytics.HandleEvent(new PaySelectedEvent(splitTestGroup, paymentSystem));
			}
		}

		private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
		{
			// The validation result goes to the reactivation service before the UI, for each
			// keystroke.
			KeyValidationResult keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
			_reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
			_packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
		}

		/// <summary>
		/// Activates the pack and reports the key, then fires SuccessDialogShow while the key
		/// window is still open. The window is closed after the trigger has fired.
		/// </summary>
		private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
		{
			_sellingPack.Activate(e.Key);
			_keyActivationStatisticsSender?.SendKeyActivation(e.Key);
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.SuccessDialogShow);
			_packSaleUiService.CloseEnterKey();
		}

		private void ShowSuccessDialog(object sender, EventArgs e)
		{
			_packSaleUiService.ShowSuccessDialog();
		}

		private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
		{
			_packSaleUiService.ShowEnterKeyInstalled(e.Key);
		}

		private void SendAnalyticsOnPayWithCardButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
		{
			_analytics.HandleEvent(new ClickPaymentButtonEvent(
				"Exit Offer Gold Pack",
				"Stripe",
				offerAcceptedEventArgs.Offer.Type.ToString()
			));
		}

		private void StripeShoppingCartPayButtonClicked(object sender, PayButtonClickedEventArgs e)
		{
			_analytics.HandleEvent(new PayButtonClick("Exit Offer Gold Pack",
				"Stripe", e.PaymentInfo.Offer.Type.ToString()));
		}

		private void StripeShoppingCartPaymentProcessSuccessful(object sender, SuccessfulPaymentEventArgs e)
		{
			_analytics.HandleEvent(new SuccessfulPayment("Exit Offer Gold Pack",
				"Stripe",
				e.PaymentInfo.Offer.Type.ToString()));
		}

		private void PayPalTabOpened(object sender, PayPalOpenedEventArgs e)
		{
			_analytics.HandleEvent(new PayPalOpened(
				"Exit Offer Gold Pack",
				e.PaymentInfo.Offer.Type.ToString()
			));
		}

		/// <summary>
		/// These explicit implementations can be reached only through IStripeShoppingCartHandler,
		/// which is the way the cart given this wizard in StripeShoppingCartOpening calls back.
		/// </summary>
		void IStripeShoppingCartHandler.HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo)
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.PayClicked, paymentInfo);
		}

		/// <summary>
		/// Fires the same trigger as HandlePayWithPayPal, so PayPal chosen from the cart follows
		/// the same path as from the offer.
		/// </summary>
		public void HandlePayWithPayPalButtonClicked(IOffer offer)
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.OfferPayPalButtonClicked, offer);
		}

		void IStripeShoppingCartHandler.HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo)
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.PaymentProcessSuccessful, paymentInfo);
		}

		void IStripeShoppingCartHandler.HandlePaymentProcessFail()
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.PaymentProcessFail);
		}

		void IStripeShoppingCartHandler.HandleCardPreCheckFail()
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.CardPreCheckFail);
		}

		void IStripeShoppingCartHandler.HandlePayPalTabOpened(IPaymentInfo paymentInfo)
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.PayPalTabOpened, paymentInfo);
		}

		void IStripeShoppingCartHandler.HandlePayPalTabClosed()
		{
			_stateMachine.Fire(StripeExitOfferStateMachineTrigger.PayPalTabClosed);
		}

		private void StateMachineOnCloseStripeShoppingCart(object sender, EventArgs e)
		{
			// If no cart was ever opened, the close event is ignored.
			if (_stripeShoppingCartViewModel == null) return;
			_packSaleUiService.CloseStripeShoppingCart(_stripeShoppingCartViewModel);
		}
	}
}
