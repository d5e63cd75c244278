/*
 * Drives an Infinite pack sale as a Stateless state machine whose state is kept in the
 * CurrentState property. Callers fire triggers through Fire, the configured transitions move
 * CurrentState, and entry actions raise public events through the IExecutor wrapper. The usual
 * path is Initial, an optional Barrier, Offer, a PayPal or FastSpring URL state, EnterKey,
 * EnterKeyTyping, EnterKeyAccept, SuccessDialog and Completed, from which the machine fires itself
 * back to Initial. Entry actions bound to parameterised triggers unpack the object[] given to Fire
 * and cast its first element to an IOffer or a key string.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs
{
    /// <summary>
    /// Walks one Infinite pack purchase through an optional barrier popup, the offer, a PayPal or
    /// FastSpring payment page opened by URL, and key entry. There is no discount branch: closing
    /// the barrier, the offer or key entry ends in Completed.
    /// </summary>
    public class InfinitePackStateMachine : IInfinitePackStateMachine
    {
        #region Fields

        /// <summary>
        /// Every fired trigger is pushed here and drained only when a transition fails, to build
        /// the exception message.
        /// </summary>
        private readonly ConcurrentStack<InfinitePackStateMachineTrigger> _triggersStack =
            new ConcurrentStack<InfinitePackStateMachineTrigger>();

        /// <summary>
        /// Every event is raised inside a lambda handed to this executor, so when and on which
        /// thread the handlers run depends on the IExecutor implementation.
        /// </summary>
        private readonly IExecutor _wrapper;
        /// <summary>
        /// Holds no state of its own: the accessor and mutator lambdas passed in the constructor
        /// read and write CurrentState, so that property is the single record of where the wizard
        /// is.
        /// </summary>
        private readonly StateMachine<InfinitePackSellingState, InfinitePackStateMachineTrigger> _stateMachine;

        #endregion

        public InfinitePackStateMachine(IExecutor wrapper)
        {
            _wrapper = wrapper;
            CurrentState = InfinitePackSellingState.Initial;
            _stateMachine = new StateMachine<InfinitePackSellingState, InfinitePackStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // Initial has no entry action, so returning here after Completed or EnterKeyInstalled
            // raises nothing. EnterKeyInstalledShow needs the installed key string as the first
            // Fire parameter, because the target state casts it.
            _stateMachine.Configure(InfinitePackSellingState.Initial)
                .Permit(InfinitePackStateMachineTrigger.BarrierShow, InfinitePackSellingState.Barrier)
                .Permit(InfinitePackStateMachineTrigger.OfferShow, InfinitePackSellingState.Offer)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyInstalledShow, InfinitePackSellingState.EnterKeyInstalled);
            // Accepting the barrier opens the offer; closing it ends the wizard.
            _stateMachine.Configure(InfinitePackSellingState.Barrier)
                .Permit(InfinitePackStateMachineTrigger.OfferShow, InfinitePackSellingState.Offer)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, InfinitePackSellingState.Completed)
                .OnEntry(OnBarrierShow);
            // Offer is re-entered from EnterKey or EnterKeyTyping through EnterKeyGetKey, and
            // OnOfferShow raises OfferShow again on each entry. Both payment buttons need an
            // IOffer parameter, because their target states cast parameters[0].
            _stateMachine.Configure(InfinitePackSellingState.Offer)
                .Permit(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked, InfinitePackSellingState.OpenPayPalUrl)
                .Permit(InfinitePackStateMachineTrigger.OfferFastSpringButtonClicked, InfinitePackSellingState.OpenFastSpringUrl)
                .Permit(InfinitePackStateMachineTrigger.OfferAlreadyHaveKeyClicked, InfinitePackSellingState.EnterKey)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, InfinitePackSellingState.Completed)
                .OnEntry(OnOfferShow);

            // Both URL states need an IOffer as the first Fire parameter, and UrlOpened then moves
            // on to EnterKey.
            _stateMachine.Configure(InfinitePackSellingState.OpenPayPalUrl)
                .Permit(InfinitePackStateMachineTrigger.UrlOpened, InfinitePackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);
            // Same shape as the PayPal state; only the raised event differs.
            _stateMachine.Configure(InfinitePackSellingState.OpenFastSpringUrl)
                .Permit(InfinitePackStateMachineTrigger.UrlOpened, InfinitePackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Reached from either URL state through UrlOpened or from Offer through
            // OfferAlreadyHaveKeyClicked, and OnEnterKeyShow runs in every case. The first
            // EnterKeyKeyChanged must carry the key string, because EnterKeyTyping's entry action
            // casts it.
            _stateMachine.Configure(InfinitePackSellingState.EnterKey)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, InfinitePackSellingState.Completed)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyKeyChanged, InfinitePackSellingState.EnterKeyTyping)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyGetKey, InfinitePackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);
            // PermitReentry re-runs the entry action, so each key change raises EnterKeyTyping with
            // the key string as the first parameter.
            _stateMachine.Configure(InfinitePackSellingState.EnterKeyTyping)
                .PermitReentry(InfinitePackStateMachineTrigger.EnterKeyKeyChanged)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, InfinitePackSellingState.Completed)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyAccept, InfinitePackSellingState.EnterKeyAccept)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyGetKey, InfinitePackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyKeyChanged), OnEnterKeyTyping);
            // Needs the key string as the parameter of EnterKeyAccept. Accepting does not finish
            // the wizard by itself: SuccessDialog is reached only by a later SuccessDialogShow,
            // and CloseClicked here skips the dialog.
            _stateMachine.Configure(InfinitePackSellingState.EnterKeyAccept)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, InfinitePackSellingState.Completed)
                .Permit(InfinitePackStateMachineTrigger.SuccessDialogShow, InfinitePackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);
            // Closing here goes straight back to Initial, so Completed is not raised on this path.
            _stateMachine.Configure(InfinitePackSellingState.EnterKeyInstalled)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, InfinitePackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
            // Close and OK both end in Completed, so a Completed subscriber cannot tell which one
            // was clicked.
            _stateMachine.Configure(InfinitePackSellingState.SuccessDialog)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, InfinitePackSellingState.Completed)
                .Permit(InfinitePackStateMachineTrigger.SuccessDialogOkClicked, InfinitePackSellingState.Completed)
                .OnEntry(OnSuccessDialog);
            // Completed is transient: OnCompleted fires CompletedEventFired to return to Initial.
            _stateMachine.Configure(InfinitePackSellingState.Completed)
                .Permit(InfinitePackStateMachineTrigger.CompletedEventFired, InfinitePackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// parameters reach the entry actions as one object[]. Targets that read parameters[0] need
        /// it present and of the cast type.
        /// </summary>
        public void Fire(InfinitePackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // Because the push comes before the transition, a rejected trigger sits at the top
                // of the stack in the error message. Successful fires never pop, so the message
                // shows every trigger fired since the last failure.
                _triggersStack.Push(trigger);
                // A fresh TriggerWithParameters<object> wraps the trigger, and the whole
                // parameters array is passed as its single argument. OnEntryFrom handlers match on
                // the trigger value, not on the wrapper instance. Example:
                // Fire(EnterKeyKeyChanged, "ABC") delivers new object[] { "ABC" } to
                // OnEnterKeyTyping.
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException exc)
            {
                // Stateless throws InvalidOperationException for a trigger the current state does
                // not permit. The message lists the fired triggers newest first and empties the
                // stack.
                var errMessage = new StringBuilder();
                errMessage.AppendLine(exc.Message);
                errMessage.AppendLine("Triggers stack:");
                InfinitePackStateMachineTrigger outTrigger;
                while (_triggersStack.TryPop(out outTrigger))
                {
                    errMessage.AppendLine(outTrigger.ToString());
                }
                // The Stateless message becomes the first line, and the original exception is kept
                // as InnerException.
                throw new InvalidOperationException(errMessage.ToString(), exc);
            }
        }

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler OfferShow;
        public event EventHandler EnterKeyShow;
        public event EventHandler BarrierShow;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler SuccessDialog;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event Action Completed;

        /// <summary>
        /// The private setter is used only by the Stateless mutator lambda, so after construction
        /// the value changes only through Fire.
        /// </summary>
        public InfinitePackSellingState CurrentState { get; private set; }

        private void OnBarrierShow()
        {
            _wrapper.Execute(() => BarrierShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnOfferShow()
        {
            _wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// param is the array given to Fire. With no parameters the array is empty, and
        /// parameters[0] throws IndexOutOfRangeException; a value that is not an IOffer throws
        /// InvalidCastException. Neither is an InvalidOperationException, so Fire passes them on
        /// without the trigger list.
        /// </summary>
        private void OnUrlFastspringOpening(object param)
        {
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        /// <summary>
        /// Same unpacking and failure cases as the FastSpring action.
        /// </summary>
        private void OnUrlPayPalOpening(object param)
        {
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Runs on the first EnterKeyKeyChanged from EnterKey and on every re-entry. For example,
        /// firing with "A" and then with "AB" raises EnterKeyTyping twice, once with each key.
        /// </summary>
        private void OnEnterKeyTyping(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        /// <summary>
        /// Gets the key from the EnterKeyAccept parameter, not from the last typed value, so the
        /// caller must pass the key again.
        /// </summary>
        private void OnEnterKeyAccept(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        /// <summary>
        /// Raised when the wizard opens straight on an installed key from Initial. Its close leads
        /// back to Initial without raising Completed.
        /// </summary>
        private void OnEnterKeyInstalledShow(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        /// <summary>
        /// Completed is invoked before the machine moves to Initial. The nested Fire goes through
        /// this class's Fire, so CompletedEventFired is also pushed onto the trigger stack.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(InfinitePackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Builds a new wrapper on each call. This works because Stateless compares the wrapped
        /// trigger value, so the wrappers need not be cached.
        /// </summary>
        private StateMachine<InfinitePackSellingState, InfinitePackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            InfinitePackStateMachineTrigger trigger)
        {
            return new StateMachine<InfinitePackSellingState, InfinitePackStateMachineTrigger>.TriggerWithParameters<object>(
                trigger);
        }
    }
}
