/*
 * Drives an exit-offer purchase flow offering PayPal, a Stripe shopping cart and manual key entry,
 * as a Stateless state machine over StripeExitOfferSellingState. The constructor wires each
 * state's permitted triggers and its entry actions. Callers move the flow forward with Fire,
 * passing any payload (offer, payment info or key) as extra arguments. Entry actions unpack that
 * payload and raise the matching public event through the IExecutor wrapper. A trigger that the
 * current state does not permit makes Fire throw InvalidOperationException listing the triggers
 * fired so far; Completed loops back to Initial by firing CompletedEventFired itself.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Monetization.Model;
using Monetization.Packs.Downloader;
using Monetization.Packs.StripeExitOfferWithStripe;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.ExitOfferWithStripe
{
    public class StripeExitOfferSaleStateMachine : IStripeExitOfferSaleStateMachine
    {
        #region Private fields

        /// <summary>
        /// Every public event is raised inside an action handed to this executor's Execute, so the
        /// events happen only when it runs that action.
        /// </summary>
        private IExecutor _wrapper;
        /// <summary>
        /// Holds no state of its own: the constructor binds it to CurrentState through accessor and
        /// mutator lambdas, so CurrentState always shows the machine's state.
        /// </summary>
        private StateMachine<StripeExitOfferSellingState, StripeExitOfferStateMachineTrigger> _stateMachine;

        /// <summary>
        /// Records each trigger passed to Fire, newest on top. It is drained only in Fire's error
        /// handler, so between failures it keeps growing.
        /// </summary>
        private readonly ConcurrentStack<StripeExitOfferStateMachineTrigger> _triggersStack = 
            new ConcurrentStack<StripeExitOfferStateMachineTrigger>();

        #endregion

        #region Public properties

        /// <summary>
        /// Set by the machine's mutator before the destination's entry actions run, so handlers
        /// already see the new state.
        /// </summary>
        public StripeExitOfferSellingState CurrentState { get; private set; }

        #endregion

        #region Constructor

        public StripeExitOfferSaleStateMachine(IExecutor wrapper)
        {
            _wrapper = wrapper;

            // Assigning the start state directly runs no entry action, so constructing the machine
            // does not raise OfferDeclined.
            CurrentState = StripeExitOfferSellingState.Initial;
            // Initial is entered again by CloseClicked from Offer, EnterKey, EnterKeyTyping and
            // EnterKeyInstalled, and by CompletedEventFired. Its OnClose entry raises
            // OfferDeclined on each of these, including right after Completed.
            _stateMachine = new StateMachine<StripeExitOfferSellingState, StripeExitOfferStateMachineTrigger>(
                () => CurrentState, s => { CurrentState = s; });

            //Initial State
            _stateMachine.Configure(StripeExitOfferSellingState.Initial)
                .Permit(StripeExitOfferStateMachineTrigger.OfferShow, StripeExitOfferSellingState.Offer)
                .Permit(StripeExitOfferStateMachineTrigger.EnterKeyInstalledShow, StripeExitOfferSellingState.EnterKeyInstalled)

                .OnEntry(OnClose);

            // Offer is entered from Initial by OfferShow and from the key screens by
            // EnterKeyGetKey, raising OfferShow each time. The PayPal and Stripe button triggers
            // must carry the IOffer as their first extra argument.
            _stateMachine.Configure(StripeExitOfferSellingState.Offer)
                .Permit(StripeExitOfferStateMachineTrigger.OfferPayPalButtonClicked, StripeExitOfferSellingState.OpenPayPalUrl)
                .Permit(StripeExitOfferStateMachineTrigger.OfferStripeButtonClicked, StripeExitOfferSellingState.StripeShoppingCart)
                .Permit(StripeExitOfferStateMachineTrigger.OfferAlreadyHaveKeyClicked, StripeExitOfferSellingState.EnterKey)
                .Permit(StripeExitOfferStateMachineTrigger.CloseClicked, StripeExitOfferSellingState.Initial)

                .OnEntry(OnOfferShow);

            // Reached from Offer and from OpenPayPalTab, in both cases by
            // OfferPayPalButtonClicked, so both entry actions run every time. UrlPayPalOpening
            // carries the offer, and CloseStripeShoppingCart asks the view to dismiss the cart.
            // UrlOpened then moves on to key entry.
            _stateMachine.Configure(StripeExitOfferSellingState.OpenPayPalUrl)
                .Permit(StripeExitOfferStateMachineTrigger.UrlOpened, StripeExitOfferSellingState.EnterKey)

                .OnEntryFrom(WrapTriggerWithParameters(StripeExitOfferStateMachineTrigger.OfferPayPalButtonClicked),
                    OnUrlPayPalOpening)
                .OnEntry(CloseStripeShoppingCartView);

            // The cart is entered from Offer, PaymentProcessing and OpenPayPalTab, but only two
            // triggers raise events: OfferStripeButtonClicked (with the offer) and
            // PaymentProcessSuccessful (with the IPaymentInfo). Returning by CardPreCheckFail,
            // PaymentProcessFail or PayPalTabClosed raises nothing. Closing goes to EnterKey, not
            // Initial, so OfferDeclined is not raised.
            _stateMachine.Configure(StripeExitOfferSellingState.StripeShoppingCart)
                .Permit(StripeExitOfferStateMachineTrigger.UrlOpened, StripeExitOfferSellingState.EnterKey)
                .Permit(StripeExitOfferStateMachineTrigger.PayClicked, StripeExitOfferSellingState.PaymentProcessing)
                .Permit(StripeExitOfferStateMachineTrigger.CloseClicked, StripeExitOfferSellingState.EnterKey)
                .Permit(StripeExitOfferStateMachineTrigger.PayPalTabOpened, StripeExitOfferSellingState.OpenPayPalTab)

                .OnEntryFrom(WrapTriggerWithParameters(StripeExitOfferStateMachineTrigger.OfferStripeButtonClicked),
                    OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(StripeExitOfferStateMachineTrigger.PaymentProcessSuccessful),
                    OnStripeShoppingCartPaymentProcessSuccessful);

            // PayPalTabOpened is ignored while already here, so a repeated open neither throws nor
            // raises the event again. Closing the tab returns to the cart.
            _stateMachine.Configure(StripeExitOfferSellingState.OpenPayPalTab)
                .Permit(StripeExitOfferStateMachineTrigger.CloseClicked, StripeExitOfferSellingState.EnterKey)
                .Permit(StripeExitOfferStateMachineTrigger.PayPalTabClosed, StripeExitOfferSellingState.StripeShoppingCart)
                .Permit(StripeExitOfferStateMachineTrigger.OfferPayPalButtonClicked, StripeExitOfferSellingState.OpenPayPalUrl)
                .Ignore(StripeExitOfferStateMachineTrigger.PayPalTabOpened)

                .OnEntryFrom(WrapTriggerWithParameters(StripeExitOfferStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);

            // Waits for the payment result after PayClicked, whose IPaymentInfo goes out through
            // StripeShoppingCartPayButtonClicked. Success, failure and a failed card pre-check all
            // return to the cart.
            _stateMachine.Configure(StripeExitOfferSellingState.PaymentProcessing)
                .Permit(StripeExitOfferStateMachineTrigger.CardPreCheckFail, StripeExitOfferSellingState.StripeShoppingCart)
                .Permit(StripeExitOfferStateMachineTrigger.PaymentProcessSuccessful, StripeExitOfferSellingState.StripeShoppingCart)
                .Permit(StripeExitOfferStateMachineTrigger.PaymentProcessFail, StripeExitOfferSellingState.StripeShoppingCart)
                .Permit(StripeExitOfferStateMachineTrigger.CloseClicked, StripeExitOfferSellingState.EnterKey)

                .OnEntryFrom(WrapTriggerWithParameters(StripeExitOfferStateMachineTrigger.PayClicked),
                    OnStripeShoppingCartPayButtonClicked);

            // Entered from Offer, OpenPayPalUrl, the cart, the PayPal tab or PaymentProcessing;
            // each entry raises EnterKeyShow.
            _stateMachine.Configure(StripeExitOfferSellingState.EnterKey)
                .Permit(StripeExitOfferStateMachineTrigger.CloseClicked, StripeExitOfferSellingState.Initial)
                .Permit(StripeExitOfferStateMachineTrigger.EnterKeyTyping, StripeExitOfferSellingState.EnterKeyTyping)
                .Permit(StripeExitOfferStateMachineTrigger.EnterKeyGetKey, StripeExitOfferSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Each keystroke fires EnterKeyTyping again in this state. Stateless reruns entry
            // actions on reentry, so every change raises EnterKeyTyping with the key given as the
            // first extra argument.
            _stateMachine.Configure(StripeExitOfferSellingState.EnterKeyTyping)
                .PermitReentry(StripeExitOfferStateMachineTrigger.EnterKeyTyping)
                .Permit(StripeExitOfferStateMachineTrigger.CloseClicked, StripeExitOfferSellingState.Initial)
                .Permit(StripeExitOfferStateMachineTrigger.EnterKeyAccept, StripeExitOfferSellingState.EnterKeyAccept)
                .Permit(StripeExitOfferStateMachineTrigger.EnterKeyGetKey, StripeExitOfferSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(StripeExitOfferStateMachineTrigger.EnterKeyTyping),
                    OnEnterKeyTyping);

            // Raises EnterKeyAccept with the key; both the success dialog path and closing end in
            // Completed.
            _stateMachine.Configure(StripeExitOfferSellingState.EnterKeyAccept)
                .Permit(StripeExitOfferStateMachineTrigger.CloseClicked, StripeExitOfferSellingState.Completed)
                .Permit(StripeExitOfferStateMachineTrigger.SuccessDialogShow, StripeExitOfferSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(StripeExitOfferStateMachineTrigger.EnterKeyAccept),
                    OnEnterKeyAccept);

            // Reachable only straight from Initial, skipping the offer. Closing returns to
            // Initial, which raises OfferDeclined.
            _stateMachine.Configure(StripeExitOfferSellingState.EnterKeyInstalled)
                .Permit(StripeExitOfferStateMachineTrigger.CloseClicked, StripeExitOfferSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(StripeExitOfferStateMachineTrigger.EnterKeyInstalledShow),
                    OnEnterKeyInstalledShow);

            _stateMachine.Configure(StripeExitOfferSellingState.SuccessDialog)
                .Permit(StripeExitOfferStateMachineTrigger.CloseClicked, StripeExitOfferSellingState.Completed)
                .Permit(StripeExitOfferStateMachineTrigger.SuccessDialogOkClicked, StripeExitOfferSellingState.Completed)

                .OnEntry(OnSuccessDialog);

            // Left only by CompletedEventFired, which OnCompleted fires itself after raising
            // Completed.
            _stateMachine.Configure(StripeExitOfferSellingState.Completed)
                .Permit(StripeExitOfferStateMachineTrigger.CompletedEventFired, StripeExitOfferSellingState.Initial)

                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Each trigger is wrapped as a one-object-argument trigger, and the whole params array
        /// passes as that single object. That is why every entry handler casts its argument to
        /// object[] and reads element 0. With no extra arguments the array is empty; handlers that
        /// index it then throw IndexOutOfRangeException, which this method does not wrap.
        /// </summary>
        public void Fire(StripeExitOfferStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // Pushed before firing, so the trigger that fails appears at the top of the error
                // listing.
                _triggersStack.Push(trigger);

                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException e)
            {
                // Stateless throws InvalidOperationException when the current state has no
                // transition for the trigger. The rethrown exception keeps that exception as
                // InnerException and appends the recorded triggers, newest first.
                StringBuilder errMsg = new StringBuilder();
                errMsg.AppendLine(e.Message);
                errMsg.AppendLine("Triggers stack:");

                StripeExitOfferStateMachineTrigger currentTrigger;
                // Popping empties the stack, so the next failure lists only triggers fired after
                // this one.
                while (_triggersStack.TryPop(out currentTrigger))
                {
                    errMsg.AppendLine(currentTrigger.ToString());
                }

                throw new InvalidOperationException(errMsg.ToString(), e);
            }
        }

        #endregion

        #region Events

        public event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler OfferShow;
        public event EventHandler EnterKeyShow;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler SuccessDialog;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        public event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        public event Action Completed;
        public event Action OfferDeclined;
        public event EventHandler CloseStripeShoppingCart;

        #endregion

        #region Private methods

        private void OnOfferShow()
        {
            _wrapper.Execute(() =>
            {
                OfferShow?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Entry action of Initial, so it runs on every return to Initial, including the one after
        /// Completed.
        /// </summary>
        private void OnClose()
        {
            _wrapper.Execute(() =>
            {
                OfferDeclined?.Invoke();
            });
        }

        /// <summary>
        /// The IOffer is read before Execute, inside the transition, so a missing or wrongly typed
        /// argument throws from Fire rather than inside the executor.
        /// </summary>
        private void OnStripeShoppingCartOpening(object param)
        {
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                StripeShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer));
            });
        }

        private void OnUrlPayPalOpening(object param)
        {
            var offer = (IOffer)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(offer));
            });
        }

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() =>
            {
                EnterKeyShow?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Runs on the first keystroke from EnterKey and on every reentry; each call captures its
        /// own key, so each event carries the text sent with its trigger.
        /// </summary>
        private void OnEnterKeyTyping(object param)
        {
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnEnterKeyAccept(object param)
        {
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnEnterKeyInstalledShow(object param)
        {
            var key = (string)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnStripeShoppingCartPayButtonClicked(object param)
        {
            var paymentInfo = (IPaymentInfo)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                StripeShoppingCartPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(paymentInfo));
            });
        }

        private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
        {
            var paymentInfo = (IPaymentInfo)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                StripeShoppingCartPaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(paymentInfo));
            });
        }

        /// <summary>
        /// Raises Completed, then fires CompletedEventFired from the same executor action. That
        /// moves the machine back to Initial and so also raises OfferDeclined.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(StripeExitOfferStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Builds a fresh descriptor for one object argument on each call. Stateless matches
        /// OnEntryFrom handlers by the underlying trigger value, so separate instances still line
        /// up.
        /// </summary>
        private StateMachine<StripeExitOfferSellingState, StripeExitOfferStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(StripeExitOfferStateMachineTrigger trigger)
        {
            return new StateMachine<StripeExitOfferSellingState, StripeExitOfferStateMachineTrigger>
                .TriggerWithParameters<object>(trigger);
        }

        /// <summary>
        /// Runs only on the first PayPalTabOpened from the cart, since the trigger is ignored once
        /// on the tab.
        /// </summary>
        private void OnPayPalTabOpened(object param)
        {
            var paymentInfo = (IPaymentInfo)((object[])param)[0];
            _wrapper.Execute(() =>
            {
                PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(paymentInfo));
            });
        }

        /// <summary>
        /// Entry action of OpenPayPalUrl, raised on every entry there whatever the trigger.
        /// </summary>
        private void CloseStripeShoppingCartView()
        {
            _wrapper.Execute(() =>
            {
                CloseStripeShoppingCart?.Invoke(this, EventArgs.Empty);
            });
        }

        #endregion
    }
}
