/*
 * Runs the exit-offer sale dialog flow as a Stateless state machine whose state lives in
 * CurrentState. Callers push user actions in through Fire, which records each trigger and passes
 * its arguments to the machine as one object array. When a transition is refused, Fire adds the
 * recorded trigger history to the error. Entering a state runs an entry handler that unpacks those
 * arguments and raises the matching public event through the IExecutor. Completed fires
 * CompletedEventFired itself to loop back to Initial, so a finished run leaves the machine ready
 * to start again.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.Downloader
{
    /// <summary>
    /// Event data with a single flag that is set once at construction; the private setter keeps it
    /// fixed afterwards.
    /// </summary>
    public class OfferShownEventArgs : EventArgs
    {
        public bool BarrierWasShow { get; private set; }
        public OfferShownEventArgs(bool barrierWasShow)
        {
            BarrierWasShow = barrierWasShow;
        }
    }

    public class ExitOfferSaleStateMachine : IExitOfferSaleStateMachine
    {
        #region Fields

        /// <summary>
        /// Every trigger passed to Fire is pushed here and stays until a refused transition drains
        /// it into the error message. The message therefore lists the triggers since the last
        /// failure, newest first.
        /// </summary>
        private readonly ConcurrentStack<ExitOfferStateMachineTrigger> _triggersStack =
            new ConcurrentStack<ExitOfferStateMachineTrigger>();


        /// <summary>
        /// Every event in this class is raised inside a delegate passed to this executor's Execute,
        /// never invoked directly by a handler.
        /// </summary>
        private IExecutor _wrapper;
        private StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger> _stateMachine;

        #endregion

        public ExitOfferSaleStateMachine(IExecutor wrapper)
        {
            _wrapper = wrapper;
            CurrentState = ExitOfferSellingState.Initial;
            // The getter and setter lambdas make CurrentState the machine's storage, so the
            // property always reflects the live state. Because Initial is assigned directly before
            // this line, no entry action runs at construction, and OfferDeclined is not raised on
            // creation.
            _stateMachine = new StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // Initial raises OfferDeclined through OnClose on every entry. That includes closing
            // from Offer, EnterKey, EnterKeyTyping or EnterKeyInstalled, and also the return from
            // Completed after CompletedEventFired.
            _stateMachine.Configure(ExitOfferSellingState.Initial)
                .Permit(ExitOfferStateMachineTrigger.OfferShow, ExitOfferSellingState.Offer)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyInstalledShow, ExitOfferSellingState.EnterKeyInstalled)
                .OnEntry(OnClose);
            _stateMachine.Configure(ExitOfferSellingState.Offer)
                .Permit(ExitOfferStateMachineTrigger.OfferPayPalButtonClicked, ExitOfferSellingState.OpenPayPalUrl)
                .Permit(ExitOfferStateMachineTrigger.OfferFastSpringButtonClicked, ExitOfferSellingState.OpenFastSpringUrl)
                .Permit(ExitOfferStateMachineTrigger.OfferAlreadyHaveKeyClicked, ExitOfferSellingState.EnterKey)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Initial)
                .OnEntry(OnOfferShow);

            // OnEntryFrom matches on the underlying trigger value, so the fresh wrapper built here
            // matches the one Fire builds. The handler expects an IOffer as the first Fire
            // argument.
            _stateMachine.Configure(ExitOfferSellingState.OpenPayPalUrl)
                .Permit(ExitOfferStateMachineTrigger.UrlOpened, ExitOfferSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);
            _stateMachine.Configure(ExitOfferSellingState.OpenFastSpringUrl)
                .Permit(ExitOfferStateMachineTrigger.UrlOpened, ExitOfferSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            _stateMachine.Configure(ExitOfferSellingState.EnterKey)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Initial)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyTyping, ExitOfferSellingState.EnterKeyTyping)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyGetKey, ExitOfferSellingState.Offer)
                .OnEntry(OnEnterKeyShow);
            // PermitReentry re-enters this state on each EnterKeyTyping, so the typing handler
            // runs again with the newest key string every time the trigger is fired.
            _stateMachine.Configure(ExitOfferSellingState.EnterKeyTyping)
                .PermitReentry(ExitOfferStateMachineTrigger.EnterKeyTyping)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Initial)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyAccept, ExitOfferSellingState.EnterKeyAccept)
                .Permit(ExitOfferStateMachineTrigger.EnterKeyGetKey, ExitOfferSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // Closing after a key is accepted goes to Completed rather than straight to Initial,
            // so Completed subscribers are notified before the reset.
            _stateMachine.Configure(ExitOfferSellingState.EnterKeyAccept)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Completed)
                .Permit(ExitOfferStateMachineTrigger.SuccessDialogShow, ExitOfferSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);
            _stateMachine.Configure(ExitOfferSellingState.EnterKeyInstalled)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(ExitOfferStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
            _stateMachine.Configure(ExitOfferSellingState.SuccessDialog)
                .Permit(ExitOfferStateMachineTrigger.CloseClicked, ExitOfferSellingState.Completed)
                .Permit(ExitOfferStateMachineTrigger.SuccessDialogOkClicked, ExitOfferSellingState.Completed)
                .OnEntry(OnSuccessDialog);
            _stateMachine.Configure(ExitOfferSellingState.Completed)
                .Permit(ExitOfferStateMachineTrigger.CompletedEventFired, ExitOfferSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Stateless throws InvalidOperationException for a trigger the current state does not
        /// permit. That exception is rethrown with the trigger history appended and the original
        /// kept as the inner exception. Other exceptions, such as a failed cast in an entry
        /// handler, pass through unchanged. Example: firing UrlOpened while in Initial throws, and
        /// the message lists UrlOpened first.
        /// </summary>
        public void Fire(ExitOfferStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                _triggersStack.Push(trigger);
                // The params array travels as a single object argument, which is why each entry
                // handler casts its parameter back to object[].
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException exc)
            {
                var errMessage = new StringBuilder();
                errMessage.AppendLine(exc.Message);
                errMessage.AppendLine("Triggers stack:");
                ExitOfferStateMachineTrigger outTrigger;
                // Draining empties the stack, so a later failure reports only triggers fired after
                // this one.
                while (_triggersStack.TryPop(out outTrigger))
                {
                    errMessage.AppendLine(outTrigger.ToString());
                }
                throw new InvalidOperationException(errMessage.ToString(), exc);
            }
        }

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler OfferShow;
        public event EventHandler EnterKeyShow;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler SuccessDialog;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event Action Completed;
        public event Action OfferDeclined;

        public ExitOfferSellingState CurrentState { get; private set; }

        private void OnOfferShow()
        {
            _wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnClose()
        {
            _wrapper.Execute(() => OfferDeclined?.Invoke());
        }

        private void OnUrlFastspringOpening(object param)
        {
            // The cast runs before the executor is called, so firing this trigger with no
            // arguments or a non-IOffer throws from Fire itself, before any event is raised.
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

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnEnterKeyTyping(object param)
        {
            var parameters = (object[])param;
            // Index 0 must be the key string supplied with the EnterKeyTyping trigger.
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnEnterKeyAccept(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnEnterKeyInstalledShow(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        /// <summary>
        /// Raises Completed and then fires CompletedEventFired. That moves Completed to Initial,
        /// which in turn raises OfferDeclined through Initial's entry action.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(ExitOfferStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Builds a new wrapper on each call; the machine compares only the underlying trigger
        /// value, so separate instances for the same trigger are interchangeable.
        /// </summary>
        private StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            ExitOfferStateMachineTrigger trigger)
        {
            return new StateMachine<ExitOfferSellingState, ExitOfferStateMachineTrigger>.TriggerWithParameters<object>(
                trigger);
        }
    }
}
