/*
 * Drives the premium pack sales screens with a Stateless machine whose state lives only in
 * CurrentState. Callers report each user action through Fire, the machine checks it against the
 * transitions set up in the constructor, and entry actions raise one event per screen through the
 * IExecutor. Parameters given to Fire reach those entry actions as one object[], and the actions
 * that need an offer or a key read it from there. Several states wait for the owner to fire the
 * next trigger, such as UrlOpened after a payment page or GiftShow or GiftSkip at the router. A
 * rejected trigger comes back as an InvalidOperationException listing the triggers fired since the
 * last failure.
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
    /// Walks one premium pack purchase through an optional barrier popup, the offer, the discount
    /// offer, a PayPal or FastSpring payment page opened by URL, and key entry. Closing the barrier
    /// or leaving the discount branch goes to GiftStateRouter; the owner then fires GiftShow or
    /// GiftSkip, and both end in Completed.
    /// </summary>
    public class PremiumPackStateMachine : IPremiumPackStateMachine
    {
        #region Fields

        /// <summary>
        /// Every trigger passed to Fire is pushed here. The stack is emptied only when a transition
        /// fails, and its contents then go into the exception message.
        /// </summary>
        private readonly ConcurrentStack<PremiumPackStateMachineTrigger> _triggersStack =
            new ConcurrentStack<PremiumPackStateMachineTrigger>();

        /// <summary>
        /// Every event is raised inside this executor's Execute, so when and on which thread
        /// handlers run depends on the IExecutor given.
        /// </summary>
        private readonly IExecutor _wrapper;
        private readonly StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger> _stateMachine;

        #endregion

        /// <summary>
        /// initial is written straight into CurrentState, so no entry action or event runs for it.
        /// </summary>
        public PremiumPackStateMachine(IExecutor wrapper, PremiumPackSellingState initial = PremiumPackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            // The machine keeps no state of its own: both delegates go through CurrentState, so
            // the state set from initial is the one the first Fire starts from.
            _stateMachine = new StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // From Initial the flow can open on the barrier, go straight to the offer, or show an
            // installed key; Stateless rejects any other trigger here with an
            // InvalidOperationException.
            _stateMachine.Configure(PremiumPackSellingState.Initial)
                .Permit(PremiumPackStateMachineTrigger.BarrierShow, PremiumPackSellingState.Barrier)
                .Permit(PremiumPackStateMachineTrigger.OfferShow, PremiumPackSellingState.Offer)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyInstalledShow, PremiumPackSellingState.EnterKeyInstalled);
            // Accepting the barrier opens the offer; closing it skips the offers altogether.
            _stateMachine.Configure(PremiumPackSellingState.Barrier)
                .Permit(PremiumPackStateMachineTrigger.OfferShow, PremiumPackSellingState.Offer)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .OnEntry(OnBarrierShow);
            // OnEntry runs on every entry to Offer, also on returns from EnterKey and
            // EnterKeyTyping through EnterKeyGetKey. Closing the offer leads to the discount offer
            // instead of ending the flow.
            _stateMachine.Configure(PremiumPackSellingState.Offer)
                .Permit(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked, PremiumPackSellingState.OpenPayPalUrl)
                .Permit(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked, PremiumPackSellingState.OpenFastSpringUrl)
                .Permit(PremiumPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, PremiumPackSellingState.EnterKey)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);
            // The discount offer has the same buttons as the offer but sends them into the
            // FromDiscount states, whose key screens close to the gift router instead of coming
            // back here.
            _stateMachine.Configure(PremiumPackSellingState.DiscountOffer)
                .Permit(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked, PremiumPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked, PremiumPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, PremiumPackSellingState.EnterKeyFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .OnEntry(OnDiscountOfferShow);
            // The URL states need an IOffer as the first Fire parameter, and UrlOpened then moves
            // on to key entry.
            _stateMachine.Configure(PremiumPackSellingState.OpenPayPalUrl)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);
            _stateMachine.Configure(PremiumPackSellingState.OpenFastSpringUrl)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);
            // The FromDiscount payment states raise the same events as the main ones; only the key
            // screen reached after UrlOpened differs.
            _stateMachine.Configure(PremiumPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);
            _stateMachine.Configure(PremiumPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Closing the key screen opens the discount offer, and asking for a key goes back to
            // the full offer.
            _stateMachine.Configure(PremiumPackSellingState.EnterKey)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.DiscountOffer)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyTyping, PremiumPackSellingState.EnterKeyTyping)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);
            // Same screen as EnterKey with the discount branch's exits: closing ends at the gift
            // router and asking for a key returns to the discount offer.
            _stateMachine.Configure(PremiumPackSellingState.EnterKeyFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyTyping, PremiumPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);
            // PermitReentry makes each further EnterKeyTyping leave and re-enter this state, so
            // the entry action raises EnterKeyTyping again; every such Fire must pass the key
            // string as its first parameter.
            _stateMachine.Configure(PremiumPackSellingState.EnterKeyTyping)
                .PermitReentry(PremiumPackStateMachineTrigger.EnterKeyTyping)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.DiscountOffer)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyAccept, PremiumPackSellingState.EnterKeyAccept)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // Accepting from the discount branch joins the main EnterKeyAccept state, so what
            // follows the accept does not depend on the branch.
            _stateMachine.Configure(PremiumPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(PremiumPackStateMachineTrigger.EnterKeyTyping)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyAccept, PremiumPackSellingState.EnterKeyAccept)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // Entry needs the key string as the first parameter. From here, closing and the
            // success dialog both end in Completed.
            _stateMachine.Configure(PremiumPackSellingState.EnterKeyAccept)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.Completed)
                .Permit(PremiumPackStateMachineTrigger.SuccessDialogShow, PremiumPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);
            // Closing here goes straight back to Initial, so Completed is not raised on this path.
            _stateMachine.Configure(PremiumPackSellingState.EnterKeyInstalled)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
            // Both ways of leaving the success dialog end the flow the same way.
            _stateMachine.Configure(PremiumPackSellingState.SuccessDialog)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.Completed)
                .Permit(PremiumPackStateMachineTrigger.SuccessDialogOkClicked, PremiumPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);
            // The router raises no event: whoever fired CloseClicked reads CurrentState and
            // chooses GiftShow or GiftSkip.
            _stateMachine.Configure(PremiumPackSellingState.GiftStateRouter)
                .Permit(PremiumPackStateMachineTrigger.GiftShow, PremiumPackSellingState.GiftShow)
                .Permit(PremiumPackStateMachineTrigger.GiftSkip, PremiumPackSellingState.Completed);
            // GiftShow is left only through GiftWasShown, which the owner has to fire for the flow
            // to reach Completed.
            _stateMachine.Configure(PremiumPackSellingState.GiftShow)
                .Permit(PremiumPackStateMachineTrigger.GiftWasShown, PremiumPackSellingState.Completed)
                .OnEntry(OnGiftShow);
            // Completed is transient: OnCompleted fires CompletedEventFired to return to Initial.
            _stateMachine.Configure(PremiumPackSellingState.Completed)
                .Permit(PremiumPackStateMachineTrigger.CompletedEventFired, PremiumPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        #region Properties

        /// <summary>
        /// The state the next Fire starts from. It changes only in the constructor and through the
        /// Stateless delegates.
        /// </summary>
        public PremiumPackSellingState CurrentState { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// parameters reach the entry actions as one object[] argument. Actions that read
        /// parameters[0] need it present and of the type they cast to (IOffer or a key string).
        /// </summary>
        public void Fire(PremiumPackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // The push comes before the transition, so a trigger that fails is the first entry
                // listed in the error message.
                _triggersStack.Push(trigger);
                // Every trigger is wrapped as a one-argument trigger, so the whole parameters
                // array reaches OnEntryFrom actions as a single object. With no parameters that
                // object is an empty array.
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException exc)
            {
                // The rethrown message lists the fired triggers newest first and empties the stack.
                var errMessage = new StringBuilder();
                errMessage.AppendLine(exc.Message);
                errMessage.AppendLine("Triggers stack:");
                PremiumPackStateMachineTrigger outTrigger;
                while (_triggersStack.TryPop(out outTrigger))
                {
                    errMessage.AppendLine(outTrigger.ToString());
                }
                // The exception from Stateless is kept as InnerException.
                throw new InvalidOperationException(errMessage.ToString(), exc);
            }
        }

        /// <summary>
        /// Building a new wrapper per call works because Stateless matches OnEntryFrom by the
        /// trigger value the wrapper carries.
        /// </summary>
        private StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            PremiumPackStateMachineTrigger trigger)
        {
            return new StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger>.TriggerWithParameters<object>(
                trigger);
        }

        #endregion

        #region Transition methods

        /// <summary>
        /// Completed handlers run before CompletedEventFired moves the machine to Initial, so they
        /// see CurrentState as Completed.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(PremiumPackStateMachineTrigger.CompletedEventFired);
            });
        }

        /// <summary>
        /// SuccessDialog is entered only through SuccessDialogShow from EnterKeyAccept.
        /// </summary>
        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Barrier is entered only from Initial, so this runs at most once between Initial and
        /// Completed.
        /// </summary>
        private void OnBarrierShow()
        {
            _wrapper.Execute(() => BarrierShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Runs when the owner picks GiftShow at the router.
        /// </summary>
        private void OnGiftShow()
        {
            _wrapper.Execute(() => GiftShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Entered through OfferFastSpringButtonClicked from either the offer or the discount
        /// offer.
        /// </summary>
        private void OnUrlFastspringOpening(object param)
        {
            var parameters = (object[])param;
            // The cast happens outside Execute, so a missing parameter or one that is not an
            // IOffer throws from Fire itself, before any event is raised.
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnUrlPayPalOpening(object param)
        {
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        /// <summary>
        /// The barrier counts as shown only when the offer is entered straight from it.
        /// </summary>
        private void OnOfferShow(StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger>.Transition transition)
        {
            // For example, Initial → Barrier → Offer gives true, while Initial → Offer or EnterKey
            // → Offer gives false.
            bool barrierWasShow = transition.Source == PremiumPackSellingState.Barrier;
            _wrapper.Execute(() => OfferShow?.Invoke(this, new OfferShownEventArgs(barrierWasShow)));
        }

        private void OnDiscountOfferShow()
        {
            _wrapper.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Runs on the first EnterKeyTyping and on each reentry, taking the key string from
        /// parameters[0].
        /// </summary>
        private void OnEnterKeyTyping(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        /// <summary>
        /// Entered from either typing state; the EnterKeyAccept Fire must carry the key string.
        /// </summary>
        private void OnEnterKeyAccept(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        /// <summary>
        /// Reached only from Initial through EnterKeyInstalledShow, whose first parameter must be
        /// the key string.
        /// </summary>
        private void OnEnterKeyInstalledShow(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        #endregion

        #region Events

        /// <summary>
        /// Both URL events carry the IOffer passed with the button trigger, whether the button was
        /// on the offer or on the discount offer.
        /// </summary>
        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler BarrierShow;
        public event EventHandler GiftShow;
        public event EventHandler<OfferShownEventArgs> OfferShow;
        public event EventHandler DiscountOfferShow;
        public event EventHandler EnterKeyShow;
        /// <summary>
        /// Raised on the first typing trigger and on each reentry, but not when the key screen is
        /// first shown.
        /// </summary>
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler SuccessDialog;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        /// <summary>
        /// An Action rather than an EventHandler, so handlers get no sender or arguments; it is
        /// raised before the machine returns to Initial.
        /// </summary>
        public event Action Completed;

        #endregion
    }
}
