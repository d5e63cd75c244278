/*
 * Drives the subtitles-pack sale as a Stateless state machine. Callers push triggers, with an
 * optional first argument, through Fire. The matching entry actions cast that argument and raise
 * the UI event inside the executor. The flow has two parallel branches: a plain branch starting at
 * Offer and a copy suffixed FromDiscount that DiscountOffer enters. In the plain branch, closing
 * falls back to DiscountOffer. In the discount branch, closing ends the flow at Completed. The
 * Completed state raises its event and then fires CompletedEventFired itself to return to Initial.
 */
using System;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using System.Collections.Concurrent;
using Stateless;

namespace Monetization.Packs.Subtitles
{
	/// <summary>
	/// Stateless machine for selling the subtitles pack. Every trigger is fired through Fire, and
	/// each step is reported to the UI by an event raised inside _wrapper.Execute.
	/// </summary>
	public class SubtitlesPackStateMachine : ISubtitlesPackStateMachine
	{
        #region Class members

        /// <summary>
        /// Every event below is raised through Execute rather than directly, so listeners run
        /// wherever Execute runs them.
        /// </summary>
        private readonly IExecutor _wrapper;
        /// <summary>
        /// Every state is configured once in the constructor. A trigger with no Permit,
        /// PermitReentry or Ignore in the current state makes Stateless throw
        /// InvalidOperationException, which Fire rewraps.
        /// </summary>
        private readonly StateMachine<SubtitlesPackSellingState, SubtitlesPackStateMachineTrigger> _stateMachine;

        /// <summary>
        /// After construction, the machine's mutator delegate is the only writer, so the value
        /// always names one of the configured states.
        /// </summary>
        public SubtitlesPackSellingState CurrentState { get; private set; }

        /// <summary>
        /// Raised on entering StripeShoppingCart or StripeShoppingCartFromDiscount by
        /// OfferStripeButtonClicked. It carries the IOffer passed as the trigger's first argument.
        /// </summary>
        public event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        /// <summary>
        /// Raised on entering either OpenPayPalShoppingCart state, from an offer screen or from an
        /// open PayPal tab. It always carries an IOffer.
        /// </summary>
        public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        /// <summary>
        /// Raised on every entry into Offer: from Initial and by EnterKeyGetKey from EnterKey or
        /// EnterKeyTyping.
        /// </summary>
        public event EventHandler OfferShow;
        /// <summary>
        /// Raised on every entry into DiscountOffer. That covers closing Offer, EnterKey or
        /// EnterKeyTyping, and EnterKeyGetKey from the two FromDiscount key states.
        /// </summary>
        public event EventHandler DiscountOfferShow;
        /// <summary>
        /// Shared by EnterKey and EnterKeyFromDiscount, so a listener cannot tell from this event
        /// alone which branch it is in.
        /// </summary>
        public event EventHandler EnterKeyShow;
        /// <summary>
        /// Raised on each EnterKeyTyping trigger. PermitReentry reruns the entry action, so typing
        /// three characters as three triggers raises it three times.
        /// </summary>
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        /// <summary>
        /// Both typing states lead into the single EnterKeyAccept state, so this is raised with the
        /// accepted key whichever branch was active.
        /// </summary>
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        /// <summary>
        /// Reachable only from EnterKeyAccept through SuccessDialogShow. The payment success path
        /// does not raise it.
        /// </summary>
        public event EventHandler SuccessDialog;
        /// <summary>
        /// Raised only when leaving Initial through EnterKeyInstalledShow.
        /// </summary>
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        /// <summary>
        /// A plain Action without a sender or arguments, unlike the other events.
        /// </summary>
        public event Action Completed;
        /// <summary>
        /// Raised when PaymentProcessSuccessful returns either processing state to its shopping
        /// cart, with the IPaymentInfo argument.
        /// </summary>
        public event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        public event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        /// <summary>
        /// Raised only on the first PayPalTabOpened from a Stripe cart state. Inside the tab states
        /// the same trigger is ignored and raises nothing.
        /// </summary>
        public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        /// <summary>
        /// Registered after the PayPal opening handler on both OpenPayPalShoppingCart states, so
        /// Execute receives it second on every entry.
        /// </summary>
        public event EventHandler CloseStripeShoppingCart;

        /// <summary>
        /// Thread-safe stack that holds the trigger history between failures.
        /// </summary>
        private readonly ConcurrentStack<SubtitlesPackStateMachineTrigger> _triggersStack = new ConcurrentStack<SubtitlesPackStateMachineTrigger>();

        #endregion Class members


        /// <summary>
        /// The wrapper must be non-null before any entry action runs, because each event is raised
        /// through it.
        /// </summary>
        public SubtitlesPackStateMachine(IExecutor wrapper, SubtitlesPackSellingState initial = SubtitlesPackSellingState.Initial)
		{
            _wrapper = wrapper;

            CurrentState = initial;
            // State lives in CurrentState through this accessor and mutator. Constructing with a
            // state other than Initial starts there without running that state's entry actions.
            _stateMachine = new StateMachine<SubtitlesPackSellingState, SubtitlesPackStateMachineTrigger>(
                () => { return CurrentState; },
                s => { CurrentState = s; });

            #region Initial values
            // Initial has no entry action, so returning here from Completed or EnterKeyInstalled
            // raises no event.
            _stateMachine.Configure(SubtitlesPackSellingState.Initial)
                .Permit(SubtitlesPackStateMachineTrigger.OfferShow, SubtitlesPackSellingState.Offer)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyInstalledShow, SubtitlesPackSellingState.EnterKeyInstalled);
            #endregion Initial values

            #region Offer
            // Closing the first offer does not end the flow; it moves to the discount offer.
            _stateMachine.Configure(SubtitlesPackSellingState.Offer)
                .Permit(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, SubtitlesPackSellingState.OpenPayPalShoppingCart)
                .Permit(SubtitlesPackStateMachineTrigger.OfferStripeButtonClicked, SubtitlesPackSellingState.StripeShoppingCart)
                .Permit(SubtitlesPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SubtitlesPackSellingState.EnterKey)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Mirrors Offer, but each target is the FromDiscount copy. Example:
            // OfferStripeButtonClicked here leads to StripeShoppingCartFromDiscount, whose close
            // goes to EnterKeyFromDiscount and then Completed.
            _stateMachine.Configure(SubtitlesPackSellingState.DiscountOffer)
                .Permit(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, SubtitlesPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.OfferStripeButtonClicked, SubtitlesPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SubtitlesPackSellingState.EnterKeyFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);
            #endregion Offer

            #region OpenPayPalShoppingCart
            // Entry raises PayPalShoppingCartOpening and then CloseStripeShoppingCart.
            // ShoppingCartOpened then moves on to key entry.
            _stateMachine.Configure(SubtitlesPackSellingState.OpenPayPalShoppingCart)
                .Permit(SubtitlesPackStateMachineTrigger.ShoppingCartOpened, SubtitlesPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);

            // Same as the plain PayPal state, but ShoppingCartOpened keeps the flow in the
            // discount branch.
            _stateMachine.Configure(SubtitlesPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.ShoppingCartOpened, SubtitlesPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);
            #endregion OpenPayPalShoppingCart

            #region StripeShoppingCart
            // Four triggers lead into this state, but only two raise events:
            // OfferStripeButtonClicked (opening, with an IOffer) and PaymentProcessSuccessful
            // (success, with an IPaymentInfo). Returns after CardPreCheckFail, PaymentProcessFail
            // or PayPalTabClosed raise nothing. A successful payment also lands back here, not on
            // SuccessDialog.
            _stateMachine.Configure(SubtitlesPackSellingState.StripeShoppingCart)
                .Permit(SubtitlesPackStateMachineTrigger.PayClicked, SubtitlesPackSellingState.PaymentProcessing)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.EnterKey)
                .Permit(SubtitlesPackStateMachineTrigger.PayPalTabOpened, SubtitlesPackSellingState.OpenPayPalTab)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);
            // Choosing PayPal from the tab re-enters the PayPal cart flow. That trigger must carry
            // an IOffer there too, because the target's entry handler casts it.
            _stateMachine.Configure(SubtitlesPackSellingState.OpenPayPalTab)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.EnterKey)
                .Permit(SubtitlesPackStateMachineTrigger.PayPalTabClosed, SubtitlesPackSellingState.StripeShoppingCart)
                .Permit(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, SubtitlesPackSellingState.OpenPayPalShoppingCart)
                .Ignore(SubtitlesPackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);
            // Discount copy of OpenPayPalTab, with every exit kept inside the discount branch.
            _stateMachine.Configure(SubtitlesPackSellingState.OpenPayPalTabFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.EnterKeyFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, SubtitlesPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.PayPalTabClosed, SubtitlesPackSellingState.StripeShoppingCartFromDiscount)
                .Ignore(SubtitlesPackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);

            // PayClicked must carry an IPaymentInfo for this state's entry handler.
            // CardPreCheckFail and PaymentProcessFail have no entry handler, so they may be fired
            // without arguments.
            _stateMachine.Configure(SubtitlesPackSellingState.PaymentProcessing)
                .Permit(SubtitlesPackStateMachineTrigger.CardPreCheckFail, SubtitlesPackSellingState.StripeShoppingCart)
                .Permit(SubtitlesPackStateMachineTrigger.PaymentProcessSuccessful, SubtitlesPackSellingState.StripeShoppingCart)
                .Permit(SubtitlesPackStateMachineTrigger.PaymentProcessFail, SubtitlesPackSellingState.StripeShoppingCart)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

            // Same wiring and argument needs as StripeShoppingCart, routed to the discount
            // processing and tab states.
            _stateMachine.Configure(SubtitlesPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.EnterKeyFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.PayClicked, SubtitlesPackSellingState.PaymentProcessingFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.PayPalTabOpened, SubtitlesPackSellingState.OpenPayPalTabFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);
            // Every outcome returns to StripeShoppingCartFromDiscount, and closing goes to
            // EnterKeyFromDiscount.
            _stateMachine.Configure(SubtitlesPackSellingState.PaymentProcessingFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.CardPreCheckFail, SubtitlesPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.PaymentProcessSuccessful, SubtitlesPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.PaymentProcessFail, SubtitlesPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);
            #endregion StripeShoppingCart

            #region EnterKey
            // EnterKeyGetKey goes back to the full-price Offer, and closing drops to the discount
            // offer.
            _stateMachine.Configure(SubtitlesPackSellingState.EnterKey)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.DiscountOffer)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyTyping, SubtitlesPackSellingState.EnterKeyTyping)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);
            // Here EnterKeyGetKey returns to DiscountOffer instead of Offer, and closing completes
            // the flow.
            _stateMachine.Configure(SubtitlesPackSellingState.EnterKeyFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyTyping, SubtitlesPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);
            // EnterKeyAccept from here must carry the key string, and so must each EnterKeyTyping.
            _stateMachine.Configure(SubtitlesPackSellingState.EnterKeyTyping)
                .PermitReentry(SubtitlesPackStateMachineTrigger.EnterKeyTyping)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.DiscountOffer)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyAccept, SubtitlesPackSellingState.EnterKeyAccept)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // Leaves the discount branch on acceptance, because EnterKeyAccept has no FromDiscount
            // copy.
            _stateMachine.Configure(SubtitlesPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(SubtitlesPackStateMachineTrigger.EnterKeyTyping)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyAccept, SubtitlesPackSellingState.EnterKeyAccept)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // Both the plain and the discount branch lead here, and closing ends the flow either
            // way.
            _stateMachine.Configure(SubtitlesPackSellingState.EnterKeyAccept)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
                .Permit(SubtitlesPackStateMachineTrigger.SuccessDialogShow, SubtitlesPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);
            // Closing returns straight to Initial without passing through Completed, so the
            // Completed event is not raised on this path.
            _stateMachine.Configure(SubtitlesPackSellingState.EnterKeyInstalled)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
            #endregion EnterKey

            #region Success dialog
            // Both the close button and OK end the flow the same way.
            _stateMachine.Configure(SubtitlesPackSellingState.SuccessDialog)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
                .Permit(SubtitlesPackStateMachineTrigger.SuccessDialogOkClicked, SubtitlesPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);
            #endregion Success dialog

            #region Completed
            // CompletedEventFired is fired only by OnCompleted.
            _stateMachine.Configure(SubtitlesPackSellingState.Completed)
                .Permit(SubtitlesPackStateMachineTrigger.CompletedEventFired, SubtitlesPackSellingState.Initial)
                .OnEntry(OnCompleted);
            #endregion Completed
        }
        
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                if (Completed != null)
                {
                    Completed.Invoke();
                }
                // Runs after the listeners and moves back to Initial so the flow can be started
                // again. Inside the Completed listeners CurrentState still reads Completed.
                Fire(SubtitlesPackStateMachineTrigger.CompletedEventFired);
            });
        }

        /// <summary>
        /// Raises SuccessDialog with an empty EventArgs.
        /// </summary>
        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                if (SuccessDialog != null)
                {
                    SuccessDialog(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>
        /// Expected first arguments: an IOffer for OfferStripeButtonClicked and
        /// OfferPayPalButtonClicked. An IPaymentInfo for PayClicked, PaymentProcessSuccessful and
        /// PayPalTabOpened. A string for EnterKeyTyping, EnterKeyAccept and EnterKeyInstalledShow.
        /// Other triggers need none, and arguments past the first are ignored.
        /// </summary>
        public void Fire(SubtitlesPackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // The trigger is pushed on every call, whether or not the transition succeeds. The
                // stack is drained only in the catch below, so an error lists every trigger fired
                // since construction or since the previous failure, newest first.
                _triggersStack.Push(trigger);
                // The Fire<object> overload makes the whole params array the single trigger
                // argument, so entry handlers receive an object[] and read element 0. Example:
                // Fire(EnterKeyTyping, "ABC") delivers new object[] { "ABC" }. Firing with no
                // parameters delivers an empty array, and any handler that reads element 0 then
                // throws IndexOutOfRangeException.
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException exc)
            {
                // The message keeps Stateless's own text on the first line, followed by the
                // drained history.
                var str = new StringBuilder();
                str.AppendLine(exc.Message);
                str.AppendLine("Triggers stack:");
                SubtitlesPackStateMachineTrigger t;
                while (_triggersStack.TryPop(out t))
                {
                    str.AppendLine(t.ToString());
                }
                // Only InvalidOperationException, which Stateless raises for a trigger that is not
                // permitted in the current state, is rewrapped with the trigger history. Cast or
                // index errors from the entry handlers pass through unchanged.
                throw new InvalidOperationException(str.ToString(), exc);
            }
        }

        /// <summary>
        /// A new wrapper is made on each call. Stateless matches entry actions by the trigger
        /// value, so it lines up with the wrappers registered in the constructor.
        /// </summary>
        private StateMachine<SubtitlesPackSellingState, SubtitlesPackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            SubtitlesPackStateMachineTrigger trigger)
        {
            // Wrapping with object lets one generic Fire call carry any argument type. Each
            // handler casts to what it expects.
            return new StateMachine<SubtitlesPackSellingState, SubtitlesPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
        }

        private void OnStripeShoppingCartOpening(object param)
        {
            // The casts run on the firing call before Execute, so a wrong argument type fails
            // inside Fire. Here OfferStripeButtonClicked must carry an IOffer first.
            var parameters = (object[])param;
            var offer = (IOffer)parameters[0];

            _wrapper.Execute(() =>
            {
                if (StripeShoppingCartOpening != null)
                {
                    StripeShoppingCartOpening(this, new OfferAcceptedEventArgs(offer));
                }
            });
        }

        /// <summary>
        /// Same casting as the Stripe opening handler. An OfferPayPalButtonClicked without an
        /// IOffer fails inside Fire.
        /// </summary>
        private void OnPayPalShoppingCartOpening(object param)
        {
            var parameters = (object[])param;
            var offer = (IOffer)parameters[0];

            _wrapper.Execute(() =>
            {
                if (PayPalShoppingCartOpening != null)
                {
                    PayPalShoppingCartOpening(this, new OfferAcceptedEventArgs(offer));
                }
            });
        }

        /// <summary>
        /// Takes no argument, so it runs on every entry into Offer, whatever the trigger.
        /// </summary>
        private void OnOfferShow()
        {
            _wrapper.Execute(() =>
            {
                if (OfferShow != null)
                {
                    OfferShow(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>
        /// Like OnOfferShow, it runs on every entry into DiscountOffer regardless of trigger.
        /// </summary>
        private void OnDiscountOfferShow()
        {
            _wrapper.Execute(() =>
            {
                if (DiscountOfferShow != null)
                {
                    DiscountOfferShow(this, EventArgs.Empty);
                }
            });
        }
        /// <summary>
        /// Shared entry action of both key-entry states.
        /// </summary>
        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() =>
            {
                if (EnterKeyShow != null)
                {
                    EnterKeyShow(this, EventArgs.Empty);
                }
            });
        }

        private void OnEnterKeyTyping(object param)
        {
            var parameters = (object[])param;
            // A null key passes the cast and is handed on as null.
            var key = (string)parameters[0];

            _wrapper.Execute(() =>
            {
                if (EnterKeyTyping != null)
                {
                    EnterKeyTyping(this, new KeyChangedEventArgs(key));
                }
            });
        }
        /// <summary>
        /// Runs for acceptance from either typing state. The string must be the first argument of
        /// EnterKeyAccept.
        /// </summary>
        private void OnEnterKeyAccept(object param)
        {
            var parameters = (object[])param;
            var key = (string)parameters[0];

            _wrapper.Execute(() =>
            {
                if (EnterKeyAccept != null)
                {
                    EnterKeyAccept(this, new KeyChangedEventArgs(key));
                }
            });
        }

        /// <summary>
        /// EnterKeyInstalledShow must carry the key string when fired from Initial.
        /// </summary>
        private void OnEnterKeyInstalledShow(object param)
        {
            var parameters = (object[])param;
            var key = (string)parameters[0];

            _wrapper.Execute(() =>
            {
                if (EnterKeyInstalled != null)
                {
                    EnterKeyInstalled(this, new KeyChangedEventArgs(key));
                }
            });
        }

        /// <summary>
        /// Entry handler of both processing states. The IPaymentInfo given with PayClicked is
        /// forwarded to listeners as they received it.
        /// </summary>
        private void OnStripeShoppingCartPayButtonClicked(object param)
        {
            var parameters = (object[])param;
            var paymentInfo = (IPaymentInfo)parameters[0];

            _wrapper.Execute(() =>
            {
                if (StripeShoppingCartPayButtonClicked != null)
                {
                    StripeShoppingCartPayButtonClicked(this, new PayButtonClickedEventArgs(paymentInfo));
                }
            });
        }

        /// <summary>
        /// Shared by both Stripe cart states, but it runs only when entry was caused by
        /// PaymentProcessSuccessful.
        /// </summary>
        private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
        {
            var parameters = (object[])param;
            var paymentInfo = (IPaymentInfo)parameters[0];

            _wrapper.Execute(() =>
            {
                if (StripeShoppingCartPaymentProcessSuccessful != null)
                {
                    StripeShoppingCartPaymentProcessSuccessful(this, new SuccessfulPaymentEventArgs(paymentInfo));
                }
            });
        }

        /// <summary>
        /// Runs only on the transition from a cart into a tab. The ignored repeat trigger inside a
        /// tab state causes no entry, so it does not run again.
        /// </summary>
        private void OnPayPalTabOpened(object param)
        {
            var parameters = (object[])param;
            var paymentInfo = (IPaymentInfo)parameters[0];

            _wrapper.Execute(() =>
            {
                if (PayPalTabOpened != null)
                {
                    PayPalTabOpened(this, new PayPalOpenedEventArgs(paymentInfo));
                }
            });
        }

        /// <summary>
        /// Takes no argument, so it runs on every entry into either OpenPayPalShoppingCart state,
        /// from an offer or from a tab.
        /// </summary>
        private void CloseStripeShoppingCartView()
        {
            _wrapper.Execute(() =>
            {
                if (CloseStripeShoppingCart != null)
                {
                    CloseStripeShoppingCart(this, EventArgs.Empty);
                }
            });
        }
    }
}
