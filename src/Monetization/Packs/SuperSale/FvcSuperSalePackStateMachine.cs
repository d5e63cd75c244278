/*
 * Drives the super sale purchase dialogs as a Stateless state machine whose state lives in
 * CurrentState, which the machine reads and writes through the accessor and mutator lambdas.
 * Callers move the flow on with Fire, which records each trigger on a stack and hands its
 * parameters to the entry actions as one object array. Each entry action pulls an IOffer,
 * IPaymentInfo or key string out of that array and raises the matching event through the injected
 * executor. The card path runs from Initial to StripeShoppingCart, into PaymentProcessing and back
 * to the cart, and a PayPal tab can open from the cart and lead on to a PayPal cart. The carts and
 * the tab all lead to key entry, which ends in Completed and then returns to Initial.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.SuperSale
{
    /// <summary>
    /// Walks one super sale purchase through card or PayPal checkout and key entry, raising one
    /// event per step. There is no offer page: the card cart opens straight from Initial, and
    /// closing key entry ends in Completed.
    /// </summary>
    public class FvcSuperSalePackStateMachine : IFvcSuperSalePackStateMachine
    {
        #region Fields

        /// <summary>
        /// Every trigger passed to Fire is pushed here. The stack is emptied only when a transition
        /// fails, and its contents then go into the exception message.
        /// </summary>
        private readonly ConcurrentStack<FvcSuperSalePackStateMachineTrigger> _triggersStack =
            new ConcurrentStack<FvcSuperSalePackStateMachineTrigger>();

        /// <summary>
        /// Every event is raised inside this executor's Execute, but each entry action reads and
        /// casts its parameter before the hand-off, so a bad parameter throws inside the caller's
        /// Fire and not inside the executor.
        /// </summary>
        private readonly IExecutor _wrapper;
        /// <summary>
        /// Built over CurrentState with the two lambdas, so the property is the machine's only
        /// state store and each Fire reads it fresh.
        /// </summary>
        private readonly StateMachine<FvcSuperSalePackSellingState, FvcSuperSalePackStateMachineTrigger> _stateMachine;

        #endregion

        /// <summary>
        /// initial lets the machine start in any state. It is written straight into CurrentState,
        /// so no entry action or event runs for it.
        /// </summary>
        public FvcSuperSalePackStateMachine(IExecutor wrapper, FvcSuperSalePackSellingState initial = FvcSuperSalePackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            // The mutator is the only writer of CurrentState after construction; the property's
            // private setter is reached only through this lambda.
            _stateMachine = new StateMachine<FvcSuperSalePackSellingState, FvcSuperSalePackStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // Only these two triggers are accepted here; any other trigger makes Stateless throw
            // InvalidOperationException, which Fire rewraps. Initial has no entry action, so
            // coming back to it raises nothing.
            _stateMachine.Configure(FvcSuperSalePackSellingState.Initial)
                .Permit(FvcSuperSalePackStateMachineTrigger.OfferStripeButtonClicked, FvcSuperSalePackSellingState.StripeShoppingCart)
                .Permit(FvcSuperSalePackStateMachineTrigger.EnterKeyInstalledShow, FvcSuperSalePackSellingState.EnterKeyInstalled);
            // Entering through OfferPayPalButtonClicked raises PayPalShoppingCartOpening and needs
            // an IOffer as the first Fire parameter. The plain OnEntry runs on every entry and asks
            // the open card cart view to close.
            _stateMachine.Configure(FvcSuperSalePackSellingState.OpenPayPalShoppingCart)
                .Permit(FvcSuperSalePackStateMachineTrigger.ShoppingCartOpened, FvcSuperSalePackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);
            // Only entries through OfferStripeButtonClicked (IOffer parameter) or
            // PaymentProcessSuccessful (IPaymentInfo parameter) raise an event.
            _stateMachine.Configure(FvcSuperSalePackSellingState.StripeShoppingCart)
                .Permit(FvcSuperSalePackStateMachineTrigger.PayClicked, FvcSuperSalePackSellingState.PaymentProcessing)
                .Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.EnterKey)
                .Permit(FvcSuperSalePackStateMachineTrigger.PayPalTabOpened, FvcSuperSalePackSellingState.OpenPayPalTab)
                .OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);
            // Entered from the card cart through PayPalTabOpened, whose first parameter must be an
            // IPaymentInfo. Because PayPalTabOpened is ignored while already here, a second one
            // neither re-enters nor raises the event again. PayPalTabClosed returns to the card
            // cart without any event, since the cart only reacts to entries through
            // OfferStripeButtonClicked or PaymentProcessSuccessful.
            _stateMachine.Configure(FvcSuperSalePackSellingState.OpenPayPalTab)
                .Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.EnterKey)
                .Permit(FvcSuperSalePackStateMachineTrigger.PayPalTabClosed, FvcSuperSalePackSellingState.StripeShoppingCart)
                .Permit(FvcSuperSalePackStateMachineTrigger.OfferPayPalButtonClicked, FvcSuperSalePackSellingState.OpenPayPalShoppingCart)
                .Ignore(FvcSuperSalePackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);
            // Entered through PayClicked with an IPaymentInfo, which raises
            // StripeShoppingCartPayButtonClicked. Of the three triggers back to the cart, only
            // PaymentProcessSuccessful raises an event and needs an IPaymentInfo; CardPreCheckFail
            // and PaymentProcessFail return silently and need no parameter. CloseClicked leaves
            // for key entry even while a payment is in progress.
            _stateMachine.Configure(FvcSuperSalePackSellingState.PaymentProcessing)
                .Permit(FvcSuperSalePackStateMachineTrigger.CardPreCheckFail, FvcSuperSalePackSellingState.StripeShoppingCart)
                .Permit(FvcSuperSalePackStateMachineTrigger.PaymentProcessSuccessful, FvcSuperSalePackSellingState.StripeShoppingCart)
                .Permit(FvcSuperSalePackStateMachineTrigger.PaymentProcessFail, FvcSuperSalePackSellingState.StripeShoppingCart)
                .Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

            // The plain OnEntry raises EnterKeyShow however the state is reached (closing the
            // cart, the tab or the payment, or ShoppingCartOpened), and it needs no parameter.
            _stateMachine.Configure(FvcSuperSalePackSellingState.EnterKey)
                .Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.Completed)
                .Permit(FvcSuperSalePackStateMachineTrigger.EnterKeyTyping, FvcSuperSalePackSellingState.EnterKeyTyping)
                .OnEntry(OnEnterKeyShow);
            // PermitReentry makes every EnterKeyTyping fire exit and re-enter this state, so
            // OnEnterKeyTyping raises one event per keystroke with the string passed in. Coming
            // back through OpenedReferalUrl matches no OnEntryFrom and raises nothing.
            _stateMachine.Configure(FvcSuperSalePackSellingState.EnterKeyTyping)
                .PermitReentry(FvcSuperSalePackStateMachineTrigger.EnterKeyTyping)
                .Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.Completed)
                .Permit(FvcSuperSalePackStateMachineTrigger.EnterKeyAccept, FvcSuperSalePackSellingState.EnterKeyAccept)
                .Permit(FvcSuperSalePackStateMachineTrigger.EnterKeyGetFreeKey, FvcSuperSalePackSellingState.OpenReferalUrl)
                .OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // EnterKeyGetFreeKey must carry the key string, which is handed on in
            // ReferalUrlOpening; OpenedReferalUrl then returns to typing without an event.
            _stateMachine.Configure(FvcSuperSalePackSellingState.OpenReferalUrl)
                .Permit(FvcSuperSalePackStateMachineTrigger.OpenedReferalUrl, FvcSuperSalePackSellingState.EnterKeyTyping)
                .OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.EnterKeyGetFreeKey), OnReferalUrlOpening);
            // Entered only through EnterKeyAccept with the key string. From here only
            // SuccessDialogShow or CloseClicked are accepted.
            _stateMachine.Configure(FvcSuperSalePackSellingState.EnterKeyAccept)
                .Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.Completed)
                .Permit(FvcSuperSalePackStateMachineTrigger.SuccessDialogShow, FvcSuperSalePackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);
            // Closing here goes straight back to Initial, so Completed is not raised on this path.
            _stateMachine.Configure(FvcSuperSalePackSellingState.EnterKeyInstalled)
                .Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(FvcSuperSalePackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
            // Both CloseClicked and SuccessDialogOkClicked end in Completed, so a dismissed dialog
            // and a confirmed one finish the same way.
            _stateMachine.Configure(FvcSuperSalePackSellingState.SuccessDialog)
                .Permit(FvcSuperSalePackStateMachineTrigger.CloseClicked, FvcSuperSalePackSellingState.Completed)
                .Permit(FvcSuperSalePackStateMachineTrigger.SuccessDialogOkClicked, FvcSuperSalePackSellingState.Completed)
                .OnEntry(OnSuccessDialog);
            // Completed is transient: OnCompleted fires CompletedEventFired to return to Initial.
            _stateMachine.Configure(FvcSuperSalePackSellingState.Completed)
                .Permit(FvcSuperSalePackStateMachineTrigger.CompletedEventFired, FvcSuperSalePackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        #region Properties

        /// <summary>
        /// Holds the state after the last transition; before any Fire it is the constructor's
        /// initial value.
        /// </summary>
        public FvcSuperSalePackSellingState CurrentState { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// parameters reach the entry actions as one object[] argument. Actions that read
        /// parameters[0] need it present and of the type they cast to (IOffer, IPaymentInfo or a
        /// key string).
        /// </summary>
        public void Fire(FvcSuperSalePackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // Pushed before firing so that, if this trigger fails, it is the first trigger
                // listed in the error message. Triggers that succeed stay on the stack, so the
                // list covers everything fired since the last failure.
                _triggersStack.Push(trigger);
                // The whole parameters array goes through as one object argument. For example
                // Fire(PayClicked, info) gives {info}, and OnStripeShoppingCartPayButtonClicked
                // reads element 0 as IPaymentInfo. A missing or wrongly typed element throws
                // IndexOutOfRangeException or InvalidCastException, which this catch does not
                // handle.
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException exc)
            {
                // The rethrown message lists the fired triggers newest first and empties the stack.
                var errMessage = new StringBuilder();
                errMessage.AppendLine(exc.Message);
                errMessage.AppendLine("Triggers stack:");
                FvcSuperSalePackStateMachineTrigger outTrigger;
                // TryPop returns the newest trigger first and the loop drains the stack. Example:
                // OfferStripeButtonClicked and PayClicked succeed, then EnterKeyTyping fails in
                // PaymentProcessing; the message lists EnterKeyTyping, PayClicked,
                // OfferStripeButtonClicked.
                while (_triggersStack.TryPop(out outTrigger))
                {
                    errMessage.AppendLine(outTrigger.ToString());
                }
                // The Stateless exception is kept as the inner exception.
                throw new InvalidOperationException(errMessage.ToString(), exc);
            }
        }

        /// <summary>
        /// A fresh wrapper is made on each call. Stateless matches OnEntryFrom and Fire by the
        /// underlying trigger value, so these separate instances still line up. With object as the
        /// argument type, every trigger, including those with no entry action, carries the whole
        /// array.
        /// </summary>
        private StateMachine<FvcSuperSalePackSellingState, FvcSuperSalePackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            FvcSuperSalePackStateMachineTrigger trigger)
        {
            return new StateMachine<FvcSuperSalePackSellingState, FvcSuperSalePackStateMachineTrigger>.TriggerWithParameters<object>(
                trigger);
        }

        #endregion

        #region Transition methods

        /// <summary>
        /// Completed subscribers run before CompletedEventFired is fired. That nested call goes
        /// through Fire, so it is pushed on the stack and any failure there is reported the same
        /// way.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(FvcSuperSalePackStateMachineTrigger.CompletedEventFired);
            });
        }

        /// <summary>
        /// Raised on every entry, whichever trigger led here.
        /// </summary>
        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Reached only through OfferStripeButtonClicked from Initial. Element 0 must be an IOffer.
        /// </summary>
        private void OnStripeShoppingCartOpening(object param)
        {
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => StripeShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        /// <summary>
        /// Reached only through OfferPayPalButtonClicked from the PayPal tab, because Initial does
        /// not permit that trigger in this machine.
        /// </summary>
        private void OnPayPalShoppingCartOpening(object param)
        {
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => PayPalShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// The string cast also accepts a null element, so a null key reaches the event arguments
        /// unchanged.
        /// </summary>
        private void OnEnterKeyTyping(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnEnterKeyAccept(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        /// <summary>
        /// Raised by EnterKeyInstalledShow from Initial; the key string is passed on as the event's
        /// key.
        /// </summary>
        private void OnEnterKeyInstalledShow(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnReferalUrlOpening(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => ReferalUrlOpening?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnStripeShoppingCartPayButtonClicked(object param)
        {
            var parameters = (object[])param;
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => StripeShoppingCartPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(info)));
        }

        /// <summary>
        /// Runs when a successful payment returns the flow to the card cart; element 0 must be the
        /// IPaymentInfo of that payment.
        /// </summary>
        private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
        {
            var parameters = (object[])param;
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => StripeShoppingCartPaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(info)));
        }

        /// <summary>
        /// Runs only on the first PayPalTabOpened from the card cart, because repeats are ignored
        /// while the tab is open.
        /// </summary>
        private void OnPayPalTabOpened(object param)
        {
            var parameters = (object[])param;
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(info)));
        }

        /// <summary>
        /// Runs on every entry to the PayPal cart, so the card cart view is asked to close whatever
        /// trigger opened it.
        /// </summary>
        private void CloseStripeShoppingCartView()
        {
            _wrapper.Execute(() => CloseStripeShoppingCart?.Invoke(this, EventArgs.Empty));
        }

        #endregion

        #region Events

        public event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        /// <summary>
        /// Never raised: this machine has no offer state.
        /// </summary>
        public event EventHandler OfferShow;
        /// <summary>
        /// Raised only by CloseStripeShoppingCartView.
        /// </summary>
        public event EventHandler CloseStripeShoppingCart;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;
        public event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        public event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        public event EventHandler EnterKeyShow;
        public event EventHandler SuccessDialog;
        /// <summary>
        /// A plain Action, so subscribers get no sender or arguments.
        /// </summary>
        public event Action Completed;

        #endregion
    }
}
