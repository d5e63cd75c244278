/*
 * Runs the web pack purchase dialog flow as a Stateless state machine whose state lives in
 * CurrentState. Callers report user actions through Fire, and entry actions turn each transition
 * into one of the public events, each raised through the injected executor. There are two parallel
 * groups of states: the main one starting at Offer, and a FromDiscount copy entered when the offer
 * or a main key screen is closed. No transition leads from the discount group back to Offer, and
 * closing the discount offer or its key screens ends the flow at Completed. A trigger that carries
 * data takes one argument whose type depends on the trigger: an IOffer, an IPaymentInfo or a key
 * string.
 */
namespace Monetization.Packs.Web
{
	using Common.Tools;
	using System;
	using System.Collections.Concurrent;
	using System.Text;
	using Monetization.Payments;
	using Stateless;

	public class WebPackStateMachine : IWebPackStateMachine
	{
		#region Events

		public event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
		public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
		public event EventHandler OfferShow;

		public event EventHandler CloseStripeShoppingCart;
		public event EventHandler DiscountOfferShow;

		public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
		public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
		
		public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
		public event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
		public event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
		public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;

		public event EventHandler EnterKeyShow;

		public event EventHandler SuccessDialog;

		/// <summary>
		/// Unlike the other events, this is a plain Action with no sender or arguments. It is
		/// raised only on entering Completed, so the EnterKeyInstalled path, which closes straight
		/// back to Initial, never raises it.
		/// </summary>
		public event Action Completed;

		#endregion Events

		/// <summary>
		/// Every event is raised inside Execute on this executor, not directly from the entry
		/// action, so the executor decides where and when handlers run.
		/// </summary>
		private readonly IExecutor _wrapper;

		private readonly StateMachine<WebPackSellingState, WebPackStateMachineTrigger> _stateMachine;

		/// <summary>
		/// Fire pushes each trigger here. The stack is emptied only when a firing fails, so it
		/// holds every trigger since construction or the last failure, and it is used only to build
		/// that failure's message.
		/// </summary>
		private readonly ConcurrentStack<WebPackStateMachineTrigger> _triggersStack = new ConcurrentStack<WebPackStateMachineTrigger>();

		public WebPackStateMachine(IExecutor wrapper, WebPackSellingState initial = WebPackSellingState.Initial)
		{
			_wrapper = wrapper;
			// The state is set before the machine exists, and Stateless reads and writes it
			// through the accessor and mutator below. No entry action runs for the starting state,
			// so starting in Offer does not raise OfferShow.
			CurrentState = initial;
			_stateMachine = new StateMachine<WebPackSellingState, WebPackStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

			#region InitialState with Offer

			// Initial has no entry action. It is both the start state and the state that Completed
			// and EnterKeyInstalled return to.
			_stateMachine.Configure(WebPackSellingState.Initial)
				.Permit(WebPackStateMachineTrigger.OfferShow, WebPackSellingState.Offer)
				.Permit(WebPackStateMachineTrigger.EnterKeyInstalledShow, WebPackSellingState.EnterKeyInstalled);

			// OnOfferShow runs on every entry, including returns from the main key screens through
			// EnterKeyGetKey. Closing the offer does not end the flow; it moves to the discount
			// offer.
			_stateMachine.Configure(WebPackSellingState.Offer)
				.Permit(WebPackStateMachineTrigger.OfferPayPalButtonClicked, WebPackSellingState.OpenPayPalShoppingCart)
				.Permit(WebPackStateMachineTrigger.OfferStripeButtonClicked, WebPackSellingState.StripeShoppingCart)
				.Permit(WebPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, WebPackSellingState.EnterKey)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.DiscountOffer)
				.OnEntry(OnOfferShow);

			#endregion InitialState with Offer

			#region DiscountOffer

			// Mirrors Offer but leads into the FromDiscount states, and here CloseClicked
			// completes the flow.
			_stateMachine.Configure(WebPackSellingState.DiscountOffer)
				.Permit(WebPackStateMachineTrigger.OfferPayPalButtonClicked, WebPackSellingState.OpenPayPalShoppingCartFromDiscount)
				.Permit(WebPackStateMachineTrigger.OfferStripeButtonClicked, WebPackSellingState.StripeShoppingCartFromDiscount)
				.Permit(WebPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, WebPackSellingState.EnterKeyFromDiscount)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
				.OnEntry(OnDiscountOfferShow);

			#endregion DiscountOffer

			#region OpenPayPalShoppingCart

			// PayPal
			// Go 1
			_stateMachine.Configure(WebPackSellingState.OpenPayPalShoppingCart)
				.Permit(WebPackStateMachineTrigger.ShoppingCartOpened, WebPackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
				.OnEntry(CloseStripeShoppingCartView);

			#endregion OpenPayPalShoppingCart

			#region OpenPayPalShoppingCartFromDiscount

			// PayPal
			// Go 1
			_stateMachine.Configure(WebPackSellingState.OpenPayPalShoppingCartFromDiscount)
				.Permit(WebPackStateMachineTrigger.ShoppingCartOpened, WebPackSellingState.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
				.OnEntry(CloseStripeShoppingCartView);

			#endregion OpenPayPalShoppingCartFromDiscount

			#region StripeShoppingCart

			// Stripe
			// Go 1
			_stateMachine.Configure(WebPackSellingState.StripeShoppingCart)
				.Permit(WebPackStateMachineTrigger.PayClicked, WebPackSellingState.PaymentProcessing)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.EnterKey)
				.Permit(WebPackStateMachineTrigger.PayPalTabOpened, WebPackSellingState.OpenPayPalTab)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening) // Go 1
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful); // Back 2

			#endregion StripeShoppingCart

			#region OpenPayPalTab

			// Entered from the Stripe cart via PayPalTabOpened, whose argument must be an
			// IPaymentInfo. Ignore drops further PayPalTabOpened triggers while in this state, so
			// they neither throw nor raise the event again. The PayPal button here enters the
			// PayPal cart through the same entry action used from Offer, so its argument must also
			// be an IOffer. Entering that cart raises PayPalShoppingCartOpening and then, on every
			// entry, CloseStripeShoppingCart.
			_stateMachine.Configure(WebPackSellingState.OpenPayPalTab)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.EnterKey)
				.Permit(WebPackStateMachineTrigger.PayPalTabClosed, WebPackSellingState.StripeShoppingCart)
				.Permit(WebPackStateMachineTrigger.OfferPayPalButtonClicked, WebPackSellingState.OpenPayPalShoppingCart)
				.Ignore(WebPackStateMachineTrigger.PayPalTabOpened)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened); // Go 1

			#endregion OpenPayPalTab

			#region OpenPayPalTabFromDiscount

			// In both groups, a Stripe cart raises an event only when entered via
			// OfferStripeButtonClicked (IOffer argument) or PaymentProcessSuccessful (IPaymentInfo
			// argument). Returning after CardPreCheckFail, PaymentProcessFail or PayPalTabClosed
			// raises nothing. A successful payment lands back in the cart instead of leaving it.
			_stateMachine.Configure(WebPackSellingState.OpenPayPalTabFromDiscount)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.EnterKeyFromDiscount)
				.Permit(WebPackStateMachineTrigger.OfferPayPalButtonClicked, WebPackSellingState.OpenPayPalShoppingCartFromDiscount)
				.Permit(WebPackStateMachineTrigger.PayPalTabClosed, WebPackSellingState.StripeShoppingCartFromDiscount)
				.Ignore(WebPackStateMachineTrigger.PayPalTabOpened)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened); // Go 1

			#endregion OpenPayPalTabFromDiscount

			#region PaymentProcessing

			// Go 2
			_stateMachine.Configure(WebPackSellingState.PaymentProcessing)
				.Permit(WebPackStateMachineTrigger.CardPreCheckFail, WebPackSellingState.StripeShoppingCart)
				.Permit(WebPackStateMachineTrigger.PaymentProcessSuccessful, WebPackSellingState.StripeShoppingCart)
				.Permit(WebPackStateMachineTrigger.PaymentProcessFail, WebPackSellingState.StripeShoppingCart)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.EnterKey)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

			#region StripeShoppingCartFromDiscount

			// Stripe
			// Go 1
			_stateMachine.Configure(WebPackSellingState.StripeShoppingCartFromDiscount)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.EnterKeyFromDiscount)
				.Permit(WebPackStateMachineTrigger.PayClicked, WebPackSellingState.PaymentProcessingFromDiscount)
				.Permit(WebPackStateMachineTrigger.PayPalTabOpened, WebPackSellingState.OpenPayPalTabFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening) // Go 1
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful); // Back 2

			#endregion StripeShoppingCartFromDiscount

			#region PaymentProcessingFromDiscount

			// Go 2
			_stateMachine.Configure(WebPackSellingState.PaymentProcessingFromDiscount)
				.Permit(WebPackStateMachineTrigger.CardPreCheckFail, WebPackSellingState.StripeShoppingCartFromDiscount)
				.Permit(WebPackStateMachineTrigger.PaymentProcessSuccessful, WebPackSellingState.StripeShoppingCartFromDiscount)
				.Permit(WebPackStateMachineTrigger.PaymentProcessFail, WebPackSellingState.StripeShoppingCartFromDiscount)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.EnterKeyFromDiscount)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked); // Go 1

			#endregion PaymentProcessingFromDiscount

			#endregion PaymentProcessing

			#region EnterKey

			// Back 1
			_stateMachine.Configure(WebPackSellingState.EnterKey)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.DiscountOffer)
				.Permit(WebPackStateMachineTrigger.EnterKeyTyping, WebPackSellingState.EnterKeyTyping)
				.Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.Offer)
				.OnEntry(OnEnterKeyShow);

			#region EnterKeyFromDiscount

			// Same as EnterKey, except that CloseClicked ends the flow and EnterKeyGetKey returns
			// to the discount offer. Both key states raise EnterKeyShow on every entry, including
			// after ShoppingCartOpened from a PayPal cart.
			_stateMachine.Configure(WebPackSellingState.EnterKeyFromDiscount)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
				.Permit(WebPackStateMachineTrigger.EnterKeyTyping, WebPackSellingState.EnterKeyTypingFromDiscount)
				.Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.DiscountOffer)
				.OnEntry(OnEnterKeyShow);

			#endregion EnterKeyFromDiscount

			#region EnterKeyTyping

			// PermitReentry makes each EnterKeyTyping trigger re-enter this state, and because the
			// entry action is tied to that trigger, every keystroke raises the event. For example,
			// Fire(EnterKeyTyping, "A") from EnterKey followed by Fire(EnterKeyTyping, "AB")
			// raises two events carrying "A" and "AB".
			_stateMachine.Configure(WebPackSellingState.EnterKeyTyping)
				.PermitReentry(WebPackStateMachineTrigger.EnterKeyTyping)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.DiscountOffer)
				.Permit(WebPackStateMachineTrigger.EnterKeyAccept, WebPackSellingState.EnterKeyAccept)
				.Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.Offer)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			#region EnterKeyTypingFromDiscount

			// Discount copy of EnterKeyTyping. It accepts into the shared EnterKeyAccept state,
			// whose exits all lead to Completed.
			_stateMachine.Configure(WebPackSellingState.EnterKeyTypingFromDiscount)
				.PermitReentry(WebPackStateMachineTrigger.EnterKeyTyping)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
				.Permit(WebPackStateMachineTrigger.EnterKeyAccept, WebPackSellingState.EnterKeyAccept)
				.Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.DiscountOffer)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

			#endregion EnterKeyTypingFromDiscount

			#endregion EnterKeyTyping

			#region EnterKeyAccept

			// Reached from both typing states, so this is where the two groups join. The accepted
			// key string is the argument of EnterKeyAccept. The success dialog needs a separate
			// SuccessDialogShow trigger.
			_stateMachine.Configure(WebPackSellingState.EnterKeyAccept)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
				.Permit(WebPackStateMachineTrigger.SuccessDialogShow, WebPackSellingState.SuccessDialog)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

			#endregion EnterKeyAccept

			#endregion EnterKey

			#region EnterKeyInstalled

			// Entered only from Initial, with the key string as argument. CloseClicked returns
			// straight to Initial without passing through Completed.
			_stateMachine.Configure(WebPackSellingState.EnterKeyInstalled)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Initial)
				.OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
			#endregion EnterKeyInstalled
			#region SuccessDialog

			// Both exits end in Completed, and the entry action runs however the state is entered.
			_stateMachine.Configure(WebPackSellingState.SuccessDialog)
				.Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
				.Permit(WebPackStateMachineTrigger.SuccessDialogOkClicked, WebPackSellingState.Completed)
				.OnEntry(OnSuccessDialog);

			#endregion SuccessDialog

			#region Completed

			// Its entry action fires CompletedEventFired, the only trigger this state permits, so
			// the machine moves on to Initial rather than staying here.
			_stateMachine.Configure(WebPackSellingState.Completed)
				.Permit(WebPackStateMachineTrigger.CompletedEventFired, WebPackSellingState.Initial)
				.OnEntry(OnCompleted);

			#endregion Completed
		}

		#region Actions

		/// <summary>
		/// Completed handlers are raised before the machine is sent back to Initial, and both steps
		/// happen inside the same executor call.
		/// </summary>
		private void OnCompleted()
		{
			_wrapper.Execute(() =>
			{
				Completed?.Invoke();
				Fire(WebPackStateMachineTrigger.CompletedEventFired);
			});
		}

		private void OnSuccessDialog()
		{
			_wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
		}

		#endregion Actions
		public WebPackSellingState CurrentState { get; private set; }

		/// <summary>
		/// Any trigger can be fired with any arguments; only the cast in each entry action checks
		/// the type. A missing argument throws IndexOutOfRangeException and a wrong type throws
		/// InvalidCastException. Neither is caught below, so neither adds the trigger list.
		/// </summary>
		public void Fire(WebPackStateMachineTrigger trigger, params object[] parameters)
		{
			try
			{
				_triggersStack.Push(trigger);
				// Even parameterless triggers such as CloseClicked are wrapped. Plain OnEntry
				// actions ignore the argument.
				// The whole parameters array is passed as the single object argument, which is why
				// each entry action casts param to object[] and reads element 0. For example,
				// Fire(EnterKeyTyping, "AB") hands the action new object[] { "AB" }.
				_stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
			}
			catch (InvalidOperationException e)
			{
				// Reached when Stateless rejects a trigger the current state does not permit. The
				// message lists the stacked triggers newest first and empties the stack. For
				// example, after OfferShow and CloseClicked, firing PayClicked in DiscountOffer
				// lists PayClicked, CloseClicked, OfferShow.
				var sb = new StringBuilder();
				sb.AppendLine(e.Message);
				sb.AppendLine("Triggers stack:");
				WebPackStateMachineTrigger stackTrigger;
				while (_triggersStack.TryPop(out stackTrigger))
				{
					sb.AppendLine(stackTrigger.ToString());
				}

				throw new InvalidOperationException(sb.ToString(), e);
			}
		}

		/// <summary>
		/// Builds a fresh wrapper on every call. Stateless matches OnEntryFrom actions by the
		/// wrapped trigger value, so these separate instances still line up with the ones used in
		/// Fire.
		/// </summary>
		private StateMachine<WebPackSellingState, WebPackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(WebPackStateMachineTrigger trigger)
		{
			return new StateMachine<WebPackSellingState, WebPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
		}

		#region Actions

		// OfferAccept
		private void OnStripeShoppingCartOpening(object param)
		{
			// Both cart-opening actions read an IOffer from the first element of the array passed
			// to Fire.
			IOffer offer = (IOffer) ((object[]) param)[0];
			_wrapper.Execute(() => StripeShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnPayPalShoppingCartOpening(object param)
		{
			IOffer offer = (IOffer) ((object[]) param)[0];
			_wrapper.Execute(() => PayPalShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
		}

		private void OnOfferShow()
		{
			_wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnDiscountOfferShow()
		{
			_wrapper.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterKeyShow()
		{
			_wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
		}

		private void OnEnterKeyTyping(object param)
		{
			string key = (string) ((object[]) param)[0];
			_wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		private void OnEnterKeyAccept(object param)
		{
			string keyText = (string) ((object[]) param)[0];
			_wrapper.Execute(() => EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(keyText)));
		}
		/// <summary>
		/// Only the EnterKeyInstalledShow trigger fired from Initial runs this action, so the key
		/// is the argument of that trigger.
		/// </summary>
		private void OnEnterKeyInstalledShow(object param)
		{
			string key = (string) ((object[]) param)[0];
			_wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
		}

		private void OnStripeShoppingCartPayButtonClicked(object param)
		{
			// PayClicked carries an IPaymentInfo, and this one action serves both
			// payment-processing states.
			var paymentInfo = (IPaymentInfo)((object[])param)[0];
			_wrapper.Execute(() => StripeShoppingCartPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(paymentInfo)));
		}

		private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
		{
			// Runs only when a successful payment returns to a Stripe cart state; the payment info
			// is the argument of PaymentProcessSuccessful.
			IPaymentInfo paymentInfo = (IPaymentInfo) ((object[]) param)[0];
			_wrapper.Execute(() => StripeShoppingCartPaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(paymentInfo)));
		}

		private void OnPayPalTabOpened(object param)
		{
			IPaymentInfo paymentInfo = (IPaymentInfo)((object[])param)[0];
			_wrapper.Execute(() => PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(paymentInfo)));
		}

		/// <summary>
		/// Runs on every entry to either PayPal cart state, after the opening event, so the Stripe
		/// cart view is told to close whenever a PayPal cart opens.
		/// </summary>
		private void CloseStripeShoppingCartView()
		{
			_wrapper.Execute(() => CloseStripeShoppingCart?.Invoke(this, EventArgs.Empty));
		}

		#endregion Actions
	}
}
