/*
 * Sells the remove-branding pack by linking the purchase UI to a state machine. UI callbacks, both
 * the result-handler methods and the Stripe cart callbacks, only fire triggers on the state
 * machine. The state machine's events then run the private handlers, which show windows through
 * the pack sale UI service, start a PayPal payment or a Stripe cart, check or activate keys, and
 * send analytics. Start must be called to begin a run; it raises Started and fires the first
 * trigger. The session id, the forced-show flag and the current Stripe view model are shared
 * between these steps.
 */
#region Usings

using System;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.ShoppingCartEvents;
using Common.Features;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.RemoveBranding;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.ViewModels;
using SplitTesting;
using SplitTesting.Tests;

#endregion

namespace Monetization.Wizards.RemoveBranding
{
	/// <summary>
	/// Wizard that implements each UI handler interface itself, so the same instance receives
	/// offer, close, key-entry and Stripe cart callbacks and turns each into a state machine
	/// trigger.
	/// </summary>
	public class RemoveBrandingPackSellingWizard :
		IRemoveBrandingPackSellingWizardStartForced,
		IRemoveBrandingPackSellingWizard,
		IOfferResultHandler,
		ICloseHandler,
		IEnterKeyResultHandler,
		IPackSellingWizardSpy,
		IStripeShoppingCartHandler
	{
		/// <summary>
		/// Only GetCountdownSeconds reads this countdown, and always through null-conditional
		/// access, so a null countdown just means no seconds are reported.
		/// </summary>
		[ShouldBeRemovedWithExperimentAttribute(typeof (RBlimitedOfferSplitTest))]
		private readonly ICountdown _rbLimitOfferCountdown;

		/// <summary>
		/// Created once per wizard instance, so every analytics event from one wizard shares the
		/// same session id, even across repeated Start calls.
		/// </summary>
		private readonly Guid _wizardSessionId = Guid.NewGuid();
		private readonly IPack _removeBrandingPack;
		private readonly ILicenseChecker _licenseChecker;
		private readonly IRemoveBrandingPackStateMachine _stateMachine;
		private readonly IPackSaleUiService _packSaleUiService;
		private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
		private readonly IAnalytics _analytics;
		private readonly IPaymentSystem _payPalPaymentSystem;
		private readonly IReactivateKeyService _reactivateKeyService;
		private readonly IBusinessFeature _giraffeDisplayCondition;
		private readonly IPaymentParametersBuilder _paymentParametersBuilder;
		private readonly RemoveBrandingPackPurchaseFormSource _purchaseFormSource;
		private readonly IOfferAnalyticsSender _offerAnalyticsSender;
		private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
		private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;
		private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

		/// <summary>
		/// Stays null until the Stripe cart first opens; each later opening replaces it, so only
		/// the latest cart can be closed.
		/// </summary>
		private IStripeShoppingCartViewModel _stripeShoppingCartViewModel;
		/// <summary>
		/// Set on each Start call and read only by SendShowOfferEvent, where it goes into the pack
		/// offer analytics event.
		/// </summary>
		private bool _isForcedShow;

		/// <summary>
		/// Carries the purchase form source given at construction, so listeners know which entry
		/// point led to completion.
		/// </summary>
		public event Action<RemoveBrandingPackPurchaseFormSource> Completed;
		public event Action Started;

		public RemoveBrandingPackSellingWizard(
			IPack removeBrandingPack,
			ILicenseChecker licenseChecker,
			IRemoveBrandingPackStateMachine stateMachine,
			IPackSaleUiService packSaleUiService,
			IKeyActivationStatisticsSender keyActivationStatisticsSender,
			IAnalytics analytics,
			IPaymentSystem payPalPaymentSystem,
			IReactivateKeyService reactivateKeyService,
			IBusinessFeature giraffeDisplayCondition,
			IPaymentParametersBuilder paymentParametersBuilder,
			RemoveBrandingPackPurchaseFormSource purchaseFormSource,
			IOfferAnalyticsSender offerAnalyticsSender,
			IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
			IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory,
			IWebPaymentAnalyticsSender paymentAnalyticsSender,
			ICountdown rbLimitOfferCountdown)
		{
			_removeBrandingPack = removeBrandingPack;
			_licenseChecker = licenseChecker;
			_stateMachine = stateMachine;
			_packSaleUiService = packSaleUiService;
			_keyActivationStatisticsSender = keyActivationStatisticsSender;
			_analytics = analytics;
			_payPalPaymentSystem = payPalPaymentSystem;
			// Passes this wizard twice, so the offer and key-entry views report back to this
			// object's handler methods.
			_packSaleUiService.InitializeViewModels(this, this);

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
			// The lambda reads _purchaseFormSource when the state machine completes, not when
			// subscribed, so assigning that field further down still takes effect.
			_stateMachine.Completed += () => Completed?.Invoke(_purchaseFormSource);

			_reactivateKeyService = reactivateKeyService;
			_giraffeDisplayCondition = giraffeDisplayCondition;
			_paymentParametersBuilder = paymentParametersBuilder;
			_purchaseFormSource = purchaseFormSource;
			_offerAnalyticsSender = offerAnalyticsSender;
			_discountOfferAnalyticsSender = discountOfferAnalyticsSender;
			_stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
			_paymentAnalyticsSender = paymentAnalyticsSender;
			_rbLimitOfferCountdown = rbLimitOfferCountdown;
		}

		/// <summary>
		/// Guards the case where the close trigger arrives before any Stripe cart was opened.
		/// </summary>
		private void StateMachineOnCloseStripeShoppingCart(object sender, EventArgs e)
		{
			if (_stripeShoppingCartViewModel == null)
				return;

			_packSaleUiService.CloseStripeShoppingCart(_stripeShoppingCartViewModel);
		}

		public RemoveBrandingPackSellingState State => _stateMachine.CurrentState;
		/// <summary>
		/// Direct cast: if the injected UI service does not also implement IPackSaleUiServiceSpy,
		/// this throws InvalidCastException.
		/// </summary>
		public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

		private void ShowOffer(object sender, EventArgs e)
		{
			SendShowOfferEvent(PackType.RemoveBranding.ToString());
			_packSaleUiService.ShowOffer();
		}

		/// <summary>
		/// When the discount feature does not apply, the discount offer is skipped and handled as a
		/// close click, firing CloseClicked.
		/// </summary>
		private void ShowDiscountOffer(object sender, EventArgs e)
		{
			if (_giraffeDisplayCondition.IsApplicable())
			{
				SendShowDiscountOfferEvent(PackType.RemoveBranding.ToString());
				_packSaleUiService.ShowDiscountOffer();
			}
			else
			{
				HandleClose();
			}
		}

		private void KeyEnter(object sender, EventArgs e)
		{
			_analytics.HandleEvent(new ShowInsertKeyWindowEvent());
			_packSaleUiService.ShowEnterKey();
		}

		/// <summary>
		/// Each opening builds a new payment session id for the chosen offer and starts the PayPal
		/// payment. Analytics runs before the Fire call, so State still holds the state that raised
		/// this event when the click events pick between discount and regular labels.
		/// </summary>
		private void PayPalShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
		{
			var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
			_payPalPaymentSystem.Pay(paymentInfo);
			SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs, paymentInfo);

			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.PayPalShoppingCartOpened);
		}

		/// <summary>
		/// Unlike PayPal, no trigger is fired here; the cart reports back through the
		/// IStripeShoppingCartHandler methods below. The payment analytics sender may be null, so
		/// that send is optional.
		/// </summary>
		private void StripeShoppingCartOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
		{
			var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
			SendAnalyticsOnPayWithCardButtonClicked(offerAcceptedEventArgs, paymentInfo);
			_paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);
			_stripeShoppingCartViewModel = _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);
			_packSaleUiService.ShowStripeShoppingCart(_stripeShoppingCartViewModel, this);
		}

		/// <summary>
		/// The key is checked while the key-entry UI is disabled. If the delegate is not run,
		/// keyValidationResult stays null, and null is what reaches the reactivation service and
		/// the UI.
		/// </summary>
		private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
		{
			KeyValidationResult keyValidationResult = null;
			_packSaleUiService.ExecuteInDisabledKeyEnterContext
				(
				 () =>
				 {
					 keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
				 });

			_reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
			_packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
		}

		/// <summary>
		/// The order is activate the pack, report the activation, fire the success-dialog trigger,
		/// and only then close the key-entry window.
		/// </summary>
		private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
		{
			_removeBrandingPack.Activate(e.Key);
			_keyActivationStatisticsSender?.SendKeyActivation(e.Key);
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.SuccessDialogShow);
			_packSaleUiService.CloseEnterKey();
		}

		private void ShowSuccessDialog(object sender, EventArgs e)
		{
			_packSaleUiService.ShowSuccessDialog();
		}

		/// <summary>
		/// Shown when Start finds the pack already installed; the key is the one read from the
		/// installed license.
		/// </summary>
		private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
		{
			_packSaleUiService.ShowEnterKeyInstalled(e.Key);
		}

		#region IResultHandlers

		/// <summary>
		/// Each handler below only forwards to a state machine trigger, passing the offer or key as
		/// the trigger argument; what happens next depends on the current state.
		/// </summary>
		public void HandleClose()
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.CloseClicked);
		}

		public void HandleAlreadyHaveKey()
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
		}

		public void HandlePayWithPayPal(IOffer offer)
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
		}

		public void HandlePayWithCard(IOffer offer)
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferStripeButtonClicked, offer);
		}

		public void HandleKeyChanged(string key)
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, key);
		}

		public void HandleEnteredKeyAccept(string key)
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, key);
		}

		public void HandleGetKeyLink()
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey);
		}
		/// <summary>
		/// Reactivation skips the state machine: on success the pack is activated and the key
		/// window closed, with no trigger fired and so no success dialog. If TryReactivateKey
		/// returns false, nothing happens.
		/// </summary>
		public void HandleReactivateKeyLink(string key)
		{
			if (_reactivateKeyService.TryReactivateKey(key))
			{
				_removeBrandingPack.Activate(key);
				_keyActivationStatisticsSender?.SendKeyActivation(key);
				_packSaleUiService.CloseEnterKey();
			}
		}

		public void HandleGetFreeKeyLink(string key)
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyGetFreeKey, key);
		}
		#endregion // IResultHandlers

		#region Public methods

		/// <summary>
		/// Started is raised before any trigger fires. An installed pack fires the installed-key
		/// path with its current license key; otherwise the offer is shown.
		/// </summary>
		private void StartInternal()
		{
			Started?.Invoke();

			if (_removeBrandingPack.IsInstalled)
			{
				_stateMachine.Fire(
					RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow,
					_removeBrandingPack.GetLicense().Key);
			}
			else
			{
				_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferShow);
			}
		}

		/// <summary>
		/// Resets the forced flag, so a value left by an earlier forced start does not reach the
		/// offer analytics.
		/// </summary>
		public void Start()
		{
			_isForcedShow = false;
			StartInternal();
		}

		[ShouldBeRemovedWithExperiment(typeof (RBlimitedOfferSplitTest))]
		public void Start(bool isForced)
		{
			_isForcedShow = isForced;
			StartInternal();
		}

		#endregion // Public methods

		#region Sending analytics

		/// <summary>
		/// Sends the offer-shown events and records the entry point as the sales pipeline parameter
		/// on the payment parameters builder, so later payments carry it. FromConversion, FromMenu,
		/// FromAfterConversionPopup and FromPlayerAfterConversion use the menu event;
		/// FromOutputProperties and FromPopupNotification use the output-properties event. For any
		/// other source analyticsEvent stays null and no pipeline parameter is set.
		/// </summary>
		private void SendShowOfferEvent(string packName)
		{
			_analytics.HandleEvent(new Analytics.Events.FVC.ShowPackOfferEvent("Remove Branding", _isForcedShow));

			IEvent analyticsEvent = null;
			switch (_purchaseFormSource)
			{
				case RemoveBrandingPackPurchaseFormSource.FromConversion:
					analyticsEvent = new RemoveBrandingPackShowWizardFromMenuEvent(_wizardSessionId);
					_paymentParametersBuilder.SetAdditionalParameter(
						"fvc_remove_branding_sales_pipeline", "from_conversion");
					break;
				case RemoveBrandingPackPurchaseFormSource.FromMenu:
					analyticsEvent = new RemoveBrandingPackShowWizardFromMenuEvent(_wizardSessionId);
					_paymentParametersBuilder.SetAdditionalParameter(
						"fvc_remove_branding_sales_pipeline", "from_help_menu");
					break;
				case RemoveBrandingPackPurchaseFormSource.FromOutputProperties:
					_paymentParametersBuilder.SetAdditionalParameter(
						"fvc_remove_branding_sales_pipeline", "from_format_properities");
					analyticsEvent = new RemoveBrandingPackShowWizardFromOutputProperties(_wizardSessionId);
					break;
				case RemoveBrandingPackPurchaseFormSource.FromPopupNotification:
					analyticsEvent = new RemoveBrandingPackShowWizardFromOutputProperties(_wizardSessionId);
					_paymentParametersBuilder.SetAdditionalParameter(
						"fvc_remove_branding_sales_pipeline", "from_notification_popup");
					break;
				case RemoveBrandingPackPurchaseFormSource.FromAfterConversionPopup:
					analyticsEvent = new RemoveBrandingPackShowWizardFromMenuEvent(_wizardSessionId);
					_paymentParametersBuilder.SetAdditionalParameter(
						"fvc_remove_branding_sales_pipeline", "from_banner_after_conversion");
					break;
				case RemoveBrandingPackPurchaseFormSource.FromPlayerAfterConversion:
					analyticsEvent = new RemoveBrandingPackShowWizardFromMenuEvent(_wizardSessionId);
					_paymentParametersBuilder.SetAdditionalParameter(
						"fvc_remove_branding_sales_pipeline", "from_editor");
					break;
			}

			_analytics.HandleEvent(analyticsEvent);
			_analytics.HandleEvent(new RemoveBrandingPackShowPurchaseFormEvent(_wizardSessionId));
			_offerAnalyticsSender.SendShowOfferEvent(packName);
		}

		/// <summary>
		/// The discount offer always reports a non-forced show, whatever _isForcedShow holds.
		/// </summary>
		private void SendShowDiscountOfferEvent(string packName)
		{
			_analytics.HandleEvent(new Analytics.Events.FVC.ShowPackOfferEvent("Giraffe Remove Branding", false));
			_analytics.HandleEvent(new GiraffeRemoveBrandingPackShowFormEvent(_wizardSessionId));
			_discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
		}

		/// <summary>
		/// Each branch is chosen by the current state. The discount state sends the discount PayPal
		/// events, and the regular state sends per-type click events: Subscription maps to the
		/// one-year event and Single to the unlimited event, while other types get only the generic
		/// payment-system event. In any other state only the final click event is sent.
		/// </summary>
		private void SendAnalyticsOnPaypalButtonClicked
			(OfferAcceptedEventArgs offerAcceptedEventArgs,
			 PaymentInfo paymentInfo)
		{
			if (State == RemoveBrandingPackSellingState.OpenPayPalShoppingCartFromDiscount)
			{
				_analytics.HandleEvent(new GiraffeRemoveBrandingPayPalClickEvent());
				_discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(
					offerAcceptedEventArgs.Offer, "paypal", _purchaseFormSource.ToString());
			}

			if (State == RemoveBrandingPackSellingState.OpenPayPalShoppingCart)
			{
				if (offerAcceptedEventArgs.Offer.Type == OfferType.Subscription)
				{
					_analytics.HandleEvent(
						new RemoveBrandingPayPalOneYearClickEvent(offerAcceptedEventArgs.Offer.Price));
				}
				else if (offerAcceptedEventArgs.Offer.Type == OfferType.Single)
				{
					_analytics.HandleEvent(
						new RemoveBrandingPayPalUnlimitedClickEvent(offerAcceptedEventArgs.Offer.Price));
				}

				_analytics.HandleEvent(
					new RemoveBrandingPaymentSystemClickEvent(
						"paypal", offerAcceptedEventArgs.Offer.Type.ToString(), _purchaseFormSource.ToString()));
				_offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", _purchaseFormSource.ToString());
			}

			// Read for every click, but used only in the non-discount event below.
			var seconds = GetCountdownSeconds();

			// Only the regular label gets countdown seconds; the discount label is built without
			// them.
			var clickPaymentButtonEvent = State == RemoveBrandingPackSellingState.OpenPayPalShoppingCartFromDiscount
				? new ClickPaymentButtonEvent("Giraffe Remove Branding", "PP", offerAcceptedEventArgs.Offer.Type.ToString(),
					paymentInfo.PaymentSessionId)
				: new ClickPaymentButtonEvent("Remove Branding", "PP", offerAcceptedEventArgs.Offer.Type.ToString(), paymentInfo.PaymentSessionId, seconds);

			_analytics.HandleEvent(clickPaymentButtonEvent);
		}

		/// <summary>
		/// Returns seconds only while the countdown exists and is running. For example, a running
		/// countdown with 42 seconds left gives 42, while a stopped or missing one gives null.
		/// </summary>
		private int? GetCountdownSeconds()
		{
			int? result = null;

			if (_rbLimitOfferCountdown?.State == CountdownState.Run)
			{
				result = _rbLimitOfferCountdown?.SecondsLeft;
			}
			return result;
		}

		/// <summary>
		/// The payment-system click event is sent only in the regular StripeShoppingCart state. The
		/// discount state gets just the click event, without countdown seconds.
		/// </summary>
		private void SendAnalyticsOnPayWithCardButtonClicked
			(OfferAcceptedEventArgs offerAcceptedEventArgs,
			 PaymentInfo paymentInfo)
		{
			var clickPaymentButtonEvent = State == RemoveBrandingPackSellingState.StripeShoppingCartFromDiscount
				? new ClickPaymentButtonEvent("Giraffe Remove Branding", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString(),
					paymentInfo.PaymentSessionId)
				: new ClickPaymentButtonEvent("Remove Branding", "Stripe", offerAcceptedEventArgs.Offer.Type.ToString(),
					paymentInfo.PaymentSessionId, GetCountdownSeconds());

			if (State == RemoveBrandingPackSellingState.StripeShoppingCart)
			{
				_analytics.HandleEvent(
					new RemoveBrandingPaymentSystemClickEvent(
						"stripe", offerAcceptedEventArgs.Offer.Type.ToString(), _purchaseFormSource.ToString()));
			}

			_analytics.HandleEvent(clickPaymentButtonEvent);
		}

		/// <summary>
		/// The label depends on the state: the discount state is reported as the discount pack and
		/// every other state as the regular pack.
		/// </summary>
		private void StripeShoppingCartPayButtonClicked(object sender, PayButtonClickedEventArgs e)
		{
			var payButtonClickEvent = State == RemoveBrandingPackSellingState.StripeShoppingCartFromDiscount
				? new PayButtonClick("Giraffe Remove Branding", "Stripe", e.PaymentInfo.Offer.Type.ToString())
				: new PayButtonClick("Remove Branding", "Stripe", e.PaymentInfo.Offer.Type.ToString());

			_analytics.HandleEvent(payButtonClickEvent);
		}

		/// <summary>
		/// Uses the same state-based label choice as the pay button click, so a payment and its
		/// success are reported under one label.
		/// </summary>
		private void StripeShoppingCartPaymentProcessSuccessful(object sender, SuccessfulPaymentEventArgs e)
		{
			var successfulPaymentEvent = State == RemoveBrandingPackSellingState.StripeShoppingCartFromDiscount
				? new SuccessfulPayment("Giraffe Remove Branding", "Stripe", e.PaymentInfo.Offer.Type.ToString())
				: new SuccessfulPayment("Remove Branding", "Stripe", e.PaymentInfo.Offer.Type.ToString());

			_analytics.HandleEvent(successfulPaymentEvent);
		}

		/// <summary>
		/// The discount label is used only in the PayPal-tab-from-discount state.
		/// </summary>
		private void PayPalTabOpened(object sender, PayPalOpenedEventArgs e)
		{
			var payPalOpenedEvent = State == RemoveBrandingPackSellingState.OpenPayPalTabFromDiscount
				? new PayPalOpened("Giraffe Remove Branding", e.PaymentInfo.Offer.Type.ToString())
				: new PayPalOpened("Remove Branding", e.PaymentInfo.Offer.Type.ToString());

			_analytics.HandleEvent(payPalOpenedEvent);
		}

		#endregion // Sending analytics

		#region Events from IStripeShoppingCartHandler

		/// <summary>
		/// These explicit implementations are reachable only through IStripeShoppingCartHandler,
		/// the interface passed to the UI service when the cart opens; each forwards a cart
		/// callback as a trigger.
		/// </summary>
		void IStripeShoppingCartHandler.HandlePayWithStripeButtonClicked(IPaymentInfo paymentInfo)
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.PayClicked, paymentInfo);
		}

		/// <summary>
		/// Uses the same trigger as the offer's PayPal button, so switching from the card form
		/// starts a PayPal payment through PayPalShoppingCartOpening.
		/// </summary>
		void IStripeShoppingCartHandler.HandlePayWithPayPalButtonClicked(IOffer offer)
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
		}

		void IStripeShoppingCartHandler.HandlePaymentProcessSuccessful(IPaymentInfo paymentInfo)
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.PaymentProcessSuccessful, paymentInfo);
		}

		/// <summary>
		/// Carries no payload; what happens after a failed payment is up to the state machine.
		/// </summary>
		void IStripeShoppingCartHandler.HandlePaymentProcessFail()
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.PaymentProcessFail);
		}

		void IStripeShoppingCartHandler.HandleCardPreCheckFail()
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.CardPreCheckFail);
		}

		/// <summary>
		/// Passes the payment info as the trigger argument, so the state machine can raise
		/// PayPalTabOpened with it for analytics.
		/// </summary>
		void IStripeShoppingCartHandler.HandlePayPalTabOpened(IPaymentInfo paymentInfo)
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.PayPalTabOpened, paymentInfo);
		}

		void IStripeShoppingCartHandler.HandlePayPalTabClosed()
		{
			_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.PayPalTabClosed);
		}

		#endregion // Events from IStripeShoppingCartHandler
	}
}
