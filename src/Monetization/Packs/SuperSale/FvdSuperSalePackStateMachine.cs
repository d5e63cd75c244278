/*
 * Drives the super sale purchase dialogs as a Stateless state machine whose state lives in
 * CurrentState, which the machine reads and writes through accessor and mutator lambdas. Callers
 * move the flow on with Fire, which records each trigger on a stack and hands its parameters to
 * the entry actions as one object array. Each entry action takes its IOffer or key string from
 * that array and raises the matching event through the injected executor. From the offer, a PayPal
 * or FastSpring button opens a payment URL, and UrlOpened leads on to key entry. Key entry can go
 * back to the offer through EnterKeyGetKey, so the offer may be shown several times in one run.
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
    /// Walks one super sale purchase through the offer, a PayPal or FastSpring payment page opened
    /// by URL, and key entry, raising one event per step. There is no discount branch: closing the
    /// offer or key entry ends in Completed.
    /// </summary>
    public class FvdSuperSalePackStateMachine : IFvdSuperSalePackStateMachine
    {
        #region Fields

        /// <summary>
        /// Every trigger passed to Fire is pushed here. The stack is emptied only when a transition
        /// fails, and its contents then go into the exception message.
        /// </summary>
        private readonly ConcurrentStack<FvdSuperSalePackStateMachineTrigger> _triggersStack =
            new ConcurrentStack<FvdSuperSalePackStateMachineTrigger>();

        /// <summary>
        /// Every event is raised inside this executor's Execute. Parameters are cast before the
        /// hand-off, so a bad parameter throws inside the caller's Fire.
        /// </summary>
        private readonly IExecutor _wrapper;
        /// <summary>
        /// Built over CurrentState with the two lambdas, so the property is the machine's only
        /// state store.
        /// </summary>
        private readonly StateMachine<FvdSuperSalePackSellingState, FvdSuperSalePackStateMachineTrigger> _stateMachine;

        #endregion

        /// <summary>
        /// initial lets the machine start in any state. It is written straight into CurrentState,
        /// so no entry action or event runs for it.
        /// </summary>
        public FvdSuperSalePackStateMachine(IExecutor wrapper, FvdSuperSalePackSellingState initial = FvdSuperSalePackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<FvdSuperSalePackSellingState, FvdSuperSalePackStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // Only OfferShow and EnterKeyInstalledShow are accepted; any other trigger makes
            // Stateless throw InvalidOperationException, which Fire rewraps. Initial has no entry
            // action.
            _stateMachine.Configure(FvdSuperSalePackSellingState.Initial)
                .Permit(FvdSuperSalePackStateMachineTrigger.OfferShow, FvdSuperSalePackSellingState.Offer)
                .Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyInstalledShow, FvdSuperSalePackSellingState.EnterKeyInstalled);
            // The plain OnEntry raises OfferShow on every entry, whether through OfferShow from
            // Initial or EnterKeyGetKey from key entry, and it needs no parameter.
            _stateMachine.Configure(FvdSuperSalePackSellingState.Offer)
                .Permit(FvdSuperSalePackStateMachineTrigger.OfferPayPalButtonClicked, FvdSuperSalePackSellingState.OpenPayPalUrl)
                .Permit(FvdSuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked, FvdSuperSalePackSellingState.OpenFastSpringUrl)
                .Permit(FvdSuperSalePackStateMachineTrigger.OfferAlreadyHaveKeyClicked, FvdSuperSalePackSellingState.EnterKey)
                .Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Completed)
                .OnEntry(OnOfferShow);
            // The URL states need an IOffer as the first Fire parameter, and UrlOpened then moves
            // on to key entry.
            _stateMachine.Configure(FvdSuperSalePackSellingState.OpenPayPalUrl)
                .Permit(FvdSuperSalePackStateMachineTrigger.UrlOpened, FvdSuperSalePackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);
            // Same shape as the PayPal URL state; only OfferFastSpringButtonClicked with an IOffer
            // raises UrlFastspringOpening.
            _stateMachine.Configure(FvdSuperSalePackSellingState.OpenFastSpringUrl)
                .Permit(FvdSuperSalePackStateMachineTrigger.UrlOpened, FvdSuperSalePackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // EnterKeyShow is raised on every entry, whether from UrlOpened or
            // OfferAlreadyHaveKeyClicked.
            _stateMachine.Configure(FvdSuperSalePackSellingState.EnterKey)
                .Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Completed)
                .Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyTyping, FvdSuperSalePackSellingState.EnterKeyTyping)
                .Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyGetKey, FvdSuperSalePackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);
            // PermitReentry makes each EnterKeyTyping re-enter this state and raise one event with
            // its key string. Returning through OpenedReferalUrl raises nothing.
            _stateMachine.Configure(FvdSuperSalePackSellingState.EnterKeyTyping)
                .PermitReentry(FvdSuperSalePackStateMachineTrigger.EnterKeyTyping)
                .Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Completed)
                .Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyAccept, FvdSuperSalePackSellingState.EnterKeyAccept)
                .Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyGetKey, FvdSuperSalePackSellingState.Offer)
                .Permit(FvdSuperSalePackStateMachineTrigger.EnterKeyGetFreeKey, FvdSuperSalePackSellingState.OpenReferalUrl)
                .OnEntryFrom(WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // No event is raised here: the owner opens the referral page itself and then fires
            // OpenedReferalUrl.
            _stateMachine.Configure(FvdSuperSalePackSellingState.OpenReferalUrl)
                .Permit(FvdSuperSalePackStateMachineTrigger.OpenedReferalUrl, FvdSuperSalePackSellingState.EnterKeyTyping);
            // Entered only through EnterKeyAccept with the key string; from here only
            // SuccessDialogShow or CloseClicked are accepted.
            _stateMachine.Configure(FvdSuperSalePackSellingState.EnterKeyAccept)
                .Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Completed)
                .Permit(FvdSuperSalePackStateMachineTrigger.SuccessDialogShow, FvdSuperSalePackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);
            // Closing here goes straight back to Initial, so Completed is not raised on this path.
            _stateMachine.Configure(FvdSuperSalePackSellingState.EnterKeyInstalled)
                .Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(FvdSuperSalePackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
            // Both CloseClicked and SuccessDialogOkClicked end in Completed.
            _stateMachine.Configure(FvdSuperSalePackSellingState.SuccessDialog)
                .Permit(FvdSuperSalePackStateMachineTrigger.CloseClicked, FvdSuperSalePackSellingState.Completed)
                .Permit(FvdSuperSalePackStateMachineTrigger.SuccessDialogOkClicked, FvdSuperSalePackSellingState.Completed)
                .OnEntry(OnSuccessDialog);
            // Completed is transient: OnCompleted fires CompletedEventFired to return to Initial.
            _stateMachine.Configure(FvdSuperSalePackSellingState.Completed)
                .Permit(FvdSuperSalePackStateMachineTrigger.CompletedEventFired, FvdSuperSalePackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        #region Properties

        /// <summary>
        /// Holds the state after the last transition; before any Fire it is the constructor's
        /// initial value.
        /// </summary>
        public FvdSuperSalePackSellingState CurrentState { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// parameters reach the entry actions as one object[] argument. Actions that read
        /// parameters[0] need it present and of the type they cast to (IOffer or a key string).
        /// </summary>
        public void Fire(FvdSuperSalePackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // Pushed before firing so a failing trigger is listed first. Triggers that succeed
                // stay on the stack until the next failure.
                _triggersStack.Push(trigger);
                // The parameters array goes through as one object argument, and entry actions read
                // element 0 from it. Example: Fire(OfferPayPalButtonClicked, offer) gives {offer},
                // and OnUrlPayPalOpening casts it to IOffer. A missing or wrongly typed element
                // throws an exception this catch does not handle.
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException exc)
            {
                // The rethrown message lists the fired triggers newest first and empties the stack.
                var errMessage = new StringBuilder();
                errMessage.AppendLine(exc.Message);
                errMessage.AppendLine("Triggers stack:");
                FvdSuperSalePackStateMachineTrigger outTrigger;
                // Drains the stack newest first. Example: OfferShow and
                // OfferFastSpringButtonClicked succeed, then CloseClicked fails in
                // OpenFastSpringUrl; the lines read CloseClicked, OfferFastSpringButtonClicked,
                // OfferShow.
                while (_triggersStack.TryPop(out outTrigger))
                {
                    errMessage.AppendLine(outTrigger.ToString());
                }
                // The Stateless exception is kept as the inner exception.
                throw new InvalidOperationException(errMessage.ToString(), exc);
            }
        }

        /// <summary>
        /// A fresh wrapper is made on each call. Stateless matches configuration and Fire by the
        /// underlying trigger value, so separate instances still line up.
        /// </summary>
        private StateMachine<FvdSuperSalePackSellingState, FvdSuperSalePackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            FvdSuperSalePackStateMachineTrigger trigger)
        {
            return new StateMachine<FvdSuperSalePackSellingState, FvdSuperSalePackStateMachineTrigger>.TriggerWithParameters<object>(
                trigger);
        }

        #endregion

        #region Transition methods

        /// <summary>
        /// Completed subscribers run before CompletedEventFired is fired through Fire, so that
        /// trigger is recorded on the stack too.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(FvdSuperSalePackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Element 0 must be the IOffer the FastSpring button accepted.
        /// </summary>
        private void OnUrlFastspringOpening(object param)
        {
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnUrlPayPalOpening(object param)
        {
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnOfferShow()
        {
            _wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// The string cast accepts a null element, so a null key is passed on unchanged.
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
        /// Raised by EnterKeyInstalledShow from Initial with the key string.
        /// </summary>
        private void OnEnterKeyInstalledShow(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        #endregion

        #region Events

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler OfferShow;
        public event EventHandler EnterKeyShow;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler SuccessDialog;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        /// <summary>
        /// A plain Action, so subscribers get no sender or arguments.
        /// </summary>
        public event Action Completed;

        #endregion
    }
}
