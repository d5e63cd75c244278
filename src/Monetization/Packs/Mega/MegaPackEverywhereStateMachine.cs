/*
 * Runs the Mega pack sale flow as a Stateless machine and turns UI triggers into events for
 * subscribers. The machine keeps its state in CurrentState. Fire records each trigger and hands
 * its whole argument array to Stateless as one object. When a transition is rejected, Fire
 * rethrows with the recorded trigger history. The entry actions set up in the constructor unpack
 * that array when they need an offer or a key, then raise the matching event through the injected
 * executor. Entering Completed raises Completed and then fires CompletedEventFired, which moves
 * the machine back to Initial.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Common.DravotoDialogs;
using Stateless;

namespace Monetization.Packs.Mega
{
    /// <summary>
    /// These triggers cover payment through opened URLs: PayPal and FastSpring buttons plus
    /// UrlOpened. There are no cart or card-payment triggers.
    /// </summary>
    public enum MegaPackEverywhereStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        /// <summary>
        /// Permitted only in the four URL states. It moves the plain ones to EnterKey and the
        /// FromDiscount ones to EnterKeyFromDiscount.
        /// </summary>
        UrlOpened,
        OfferShow,
        OfferAlreadyHaveKeyClicked,
        CloseClicked,
        EnterKeyTyping,
        EnterKeyGetKey,
        EnterKeyAccept,
        /// <summary>
        /// Accepted only in Initial and needs a key string as the first Fire argument.
        /// </summary>
        EnterKeyInstalledShow,
        SuccessDialogOkClicked,
        SuccessDialogShow,
        /// <summary>
        /// Fired by OnCompleted itself to move Completed back to Initial.
        /// </summary>
        CompletedEventFired
    };

    /// <summary>
    /// Each FromDiscount member repeats the stem of a plain member, which keeps states reached
    /// through the discount offer apart from the plain path.
    /// </summary>
    public enum MegaPackEverywhereSellingState
    {
        Initial,
        Offer,
        EnterKey,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        EnterKeyTyping,
        DiscountOffer,
        OpenPayPalUrlFromDiscount,
        OpenFastSpringUrlFromDiscount,
        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,
        SuccessDialog,
        /// <summary>
        /// Shared by both branches, so once a key is accepted the machine no longer tells the
        /// discount path apart.
        /// </summary>
        EnterKeyAccept,
        EnterKeyInstalled,
        Completed
    };

    /// <summary>
    /// Walks one Mega pack purchase through offer, optional discount offer, a PayPal or
    /// FastSpring payment page opened by URL, and key entry, raising one event per step. The
    /// "FromDiscount" states mirror the main ones. Closing inside the discount branch ends in
    /// Completed. Closing in the main branch falls back to DiscountOffer.
    /// </summary>
    public class MegaPackEverywhereStateMachine : IMegaPackEverywhereStateMachine
    {
        #region Fields

        /// <summary>
        /// Every trigger passed to Fire is pushed here. The stack is emptied only when a transition
        /// fails, and its contents then go into the exception message.
        /// </summary>
        private readonly ConcurrentStack<MegaPackEverywhereStateMachineTrigger> _triggersStack =
            new ConcurrentStack<MegaPackEverywhereStateMachineTrigger>();

        /// <summary>
        /// Every event, and the reset fire from Completed, runs inside this executor's Execute.
        /// </summary>
        private readonly IExecutor _wrapper;
        private readonly StateMachine<MegaPackEverywhereSellingState, MegaPackEverywhereStateMachineTrigger> _stateMachine;

        #endregion

        /// <summary>
        /// initial lets the machine start in any state. It is written straight into CurrentState,
        /// so no entry action or event runs for it.
        /// </summary>
        public MegaPackEverywhereStateMachine(IExecutor wrapper, MegaPackEverywhereSellingState initial = MegaPackEverywhereSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            // The getter and setter lambdas make CurrentState the only storage. Stateless reads
            // the state from it and writes each transition back to it.
            _stateMachine = new StateMachine<MegaPackEverywhereSellingState, MegaPackEverywhereStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // Initial has no entry action, so returning here from Completed or EnterKeyInstalled
            // raises no event.
            _stateMachine.Configure(MegaPackEverywhereSellingState.Initial)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferShow, MegaPackEverywhereSellingState.Offer)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyInstalledShow, MegaPackEverywhereSellingState.EnterKeyInstalled);
            // OnOfferShow runs on every entry, including the return from EnterKey or
            // EnterKeyTyping through EnterKeyGetKey.
            _stateMachine.Configure(MegaPackEverywhereSellingState.Offer)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked, MegaPackEverywhereSellingState.OpenPayPalUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked, MegaPackEverywhereSellingState.OpenFastSpringUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferAlreadyHaveKeyClicked, MegaPackEverywhereSellingState.EnterKey)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);
            // This is the second chance after a close in the main branch. Closing again ends the
            // sale through Completed instead of looping.
            _stateMachine.Configure(MegaPackEverywhereSellingState.DiscountOffer)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked, MegaPackEverywhereSellingState.OpenPayPalUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked, MegaPackEverywhereSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferAlreadyHaveKeyClicked, MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);
            // The URL states need an IOffer as the first Fire parameter, and UrlOpened then moves
            // on to key entry.
            _stateMachine.Configure(MegaPackEverywhereSellingState.OpenPayPalUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);
            _stateMachine.Configure(MegaPackEverywhereSellingState.OpenFastSpringUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);
            _stateMachine.Configure(MegaPackEverywhereSellingState.OpenPayPalUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);
            _stateMachine.Configure(MegaPackEverywhereSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Asking to get a key returns to Offer, while closing still leads to DiscountOffer.
            _stateMachine.Configure(MegaPackEverywhereSellingState.EnterKey)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.DiscountOffer)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping, MegaPackEverywhereSellingState.EnterKeyTyping)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.Offer)
                .OnEntry(OnEnterKeyShow);
            // Mirrors EnterKey, but closing ends the sale and EnterKeyGetKey leads back to the
            // discount offer rather than the full offer.
            _stateMachine.Configure(MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping, MegaPackEverywhereSellingState.EnterKeyTypingFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);
            // PermitReentry reruns the entry action, so each EnterKeyTyping fired while typing
            // raises the EnterKeyTyping event again with the new key.
            _stateMachine.Configure(MegaPackEverywhereSellingState.EnterKeyTyping)
                .PermitReentry(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.DiscountOffer)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept, MegaPackEverywhereSellingState.EnterKeyAccept)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            _stateMachine.Configure(MegaPackEverywhereSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept, MegaPackEverywhereSellingState.EnterKeyAccept)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // Both typing states lead here, and EnterKeyAccept must carry the key string that
            // OnEnterKeyAccept casts.
            _stateMachine.Configure(MegaPackEverywhereSellingState.EnterKeyAccept)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.SuccessDialogShow, MegaPackEverywhereSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);
            // Closing here goes straight back to Initial, so Completed is not raised on this path.
            _stateMachine.Configure(MegaPackEverywhereSellingState.EnterKeyInstalled)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
            // Closing and OK lead to the same Completed state.
            _stateMachine.Configure(MegaPackEverywhereSellingState.SuccessDialog)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.SuccessDialogOkClicked, MegaPackEverywhereSellingState.Completed)
                .OnEntry(OnSuccessDialog);
            // Completed is transient: OnCompleted fires CompletedEventFired to return to Initial.
            _stateMachine.Configure(MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.CompletedEventFired, MegaPackEverywhereSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        #region Properties

        /// <summary>
        /// Public callers can only read this. Writes come from the Stateless mutator or the
        /// constructor.
        /// </summary>
        public MegaPackEverywhereSellingState CurrentState { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// parameters reach the entry actions as one object[] argument. Actions that read
        /// parameters[0] need it present and of the type they cast to (IOffer or a key string).
        /// </summary>
        public void Fire(MegaPackEverywhereStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // The push happens before the fire, so a rejected trigger is also listed in the
                // error message.
                _triggersStack.Push(trigger);
                // The whole parameters array is sent as a single object argument, and entry
                // actions cast it back to object[]. A trigger not permitted in the current state
                // makes Stateless throw InvalidOperationException, for example OfferShow fired
                // while already in Offer.
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException exc)
            {
                // The rethrown message lists the fired triggers newest first and empties the stack.
                var errMessage = new StringBuilder();
                errMessage.AppendLine(exc.Message);
                errMessage.AppendLine("Triggers stack:");
                MegaPackEverywhereStateMachineTrigger outTrigger;
                // TryPop reads newest first. After OfferShow and then a second OfferShow, the
                // message lists OfferShow twice, the rejected one on top.
                while (_triggersStack.TryPop(out outTrigger))
                {
                    errMessage.AppendLine(outTrigger.ToString());
                }
                // The original Stateless exception is kept as the inner exception.
                throw new InvalidOperationException(errMessage.ToString(), exc);
            }
        }

        /// <summary>
        /// Builds a one-argument trigger of type object. Both the OnEntryFrom registrations and
        /// Fire use it, and a fresh wrapper is created for each call.
        /// </summary>
        private StateMachine<MegaPackEverywhereSellingState, MegaPackEverywhereStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            MegaPackEverywhereStateMachineTrigger trigger)
        {
            return new StateMachine<MegaPackEverywhereSellingState, MegaPackEverywhereStateMachineTrigger>.TriggerWithParameters<object>(
                trigger);
        }

        #endregion

        #region Transition methods

        /// <summary>
        /// Completed handlers run before the reset fire inside the same lambda, so they see
        /// CurrentState as Completed. If a handler throws, the reset is skipped, and
        /// CompletedEventFired is the only trigger Completed accepts.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                // Moves the machine to Initial so a new OfferShow or EnterKeyInstalledShow can
                // start another sale.
                Fire(MegaPackEverywhereStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        private void OnUrlFastspringOpening(object param)
        {
            // The cast needs a non-empty array whose first item is an IOffer. An empty array
            // throws IndexOutOfRangeException, which the catch in Fire does not handle.
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            // The offer is read before Execute, so a bad argument fails during the transition
            // rather than inside the executor.
            _wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnUrlPayPalOpening(object param)
        {
            // Same contract as the FastSpring handler: parameters[0] must be the IOffer passed
            // with OfferPayPalButtonClicked.
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnOfferShow()
        {
            _wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnDiscountOfferShow()
        {
            // Raised whenever DiscountOffer is entered: from a close in the main branch or from
            // EnterKeyGetKey in the discount branch.
            _wrapper.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Shared by EnterKey and EnterKeyFromDiscount, so subscribers cannot tell from this event
        /// which branch is active.
        /// </summary>
        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Runs on the first entry from EnterKey and on every reentry, each time with the key from
        /// that fire's parameters[0].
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
            // The key comes from the EnterKeyAccept fire, not from an earlier EnterKeyTyping fire.
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnEnterKeyInstalledShow(object param)
        {
            var parameters = (object[])param;
            // The key comes from the EnterKeyInstalledShow fire that left Initial.
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        #endregion

        #region Events

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        /// <summary>
        /// Raised for each entry into Offer, so a subscriber may get it more than once in one sale.
        /// </summary>
        public event EventHandler OfferShow;
        public event EventHandler DiscountOfferShow;
        public event EventHandler EnterKeyShow;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler SuccessDialog;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        /// <summary>
        /// Raised on each entry into Completed, but not when the EnterKeyInstalled screen is
        /// closed.
        /// </summary>
        public event Action Completed;

        #endregion
    }
}
