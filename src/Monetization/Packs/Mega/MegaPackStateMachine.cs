/*
 * Drives a Mega pack sale as a Stateless state machine whose state is stored in CurrentState.
 * Callers fire triggers through Fire, the transitions move CurrentState, and entry actions raise
 * public events through the IExecutor wrapper. From Offer the buyer either opens a PayPal cart,
 * which moves on to EnterKey once it is open, or a Stripe cart, which loops through
 * PaymentProcessing and can hand over to a PayPal tab. Key entry, acceptance and a success dialog
 * lead to Completed, which fires itself back to Initial. Parameterised entry actions cast the
 * first element of the object[] passed to Fire to an IOffer, an IPaymentInfo or a key string.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.Mega
{
    /// <summary>
    /// Walks one Mega pack purchase through offer, card or PayPal checkout and key entry, raising
    /// one event per step. There is no discount offer: closing the offer or key entry ends in
    /// Completed.
    /// </summary>
    public class MegaPackStateMachine : IMegaPackStateMachine
    {
        #region Fields

        /// <summary>
        /// Every trigger passed to Fire is pushed here. The stack is emptied only when a transition
        /// fails, and its contents then go into the exception message.
        /// </summary>
        private readonly ConcurrentStack<MegaPackStateMachineTrigger> _triggersStack =
            new ConcurrentStack<MegaPackStateMachineTrigger>();

        /// <summary>
        /// Every event is raised inside a lambda handed to this executor, so when and on which
        /// thread the handlers run depends on the IExecutor implementation.
        /// </summary>
        private readonly IExecutor _wrapper;
        /// <summary>
        /// Keeps no state of its own. The lambdas passed below read and write CurrentState.
        /// </summary>
        private readonly StateMachine<MegaPackSellingState, MegaPackStateMachineTrigger> _stateMachine;

        #endregion

        /// <summary>
        /// initial lets the machine start in any state. It is written straight into CurrentState,
        /// so no entry action or event runs for it.
        /// </summary>
        public MegaPackStateMachine(IExecutor wrapper, MegaPackSellingState initial = MegaPackSellingState.Initial)
        {
            _wrapper = wrapper;
            // For example, with initial = Completed the machine waits in Completed without
            // OnCompleted having run. Since Completed permits only CompletedEventFired, the caller
            // must fire that trigger to reach Initial.
            CurrentState = initial;
            _stateMachine = new StateMachine<MegaPackSellingState, MegaPackStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // There is no barrier state here. EnterKeyInstalledShow needs the installed key string
            // as its parameter.
            _stateMachine.Configure(MegaPackSellingState.Initial)
                .Permit(MegaPackStateMachineTrigger.OfferShow, MegaPackSellingState.Offer)
                .Permit(MegaPackStateMachineTrigger.EnterKeyInstalledShow, MegaPackSellingState.EnterKeyInstalled);
            // Offer is re-entered from EnterKey or EnterKeyTyping through EnterKeyGetKey, raising
            // OfferShow again each time. Both payment buttons need an IOffer parameter, because
            // their target states cast parameters[0].
            _stateMachine.Configure(MegaPackSellingState.Offer)
                .Permit(MegaPackStateMachineTrigger.OfferPayPalButtonClicked, MegaPackSellingState.OpenPayPalShoppingCart)
                .Permit(MegaPackStateMachineTrigger.OfferStripeButtonClicked, MegaPackSellingState.StripeShoppingCart)
                .Permit(MegaPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, MegaPackSellingState.EnterKey)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .OnEntry(OnOfferShow);
            // Entering through OfferPayPalButtonClicked raises PayPalShoppingCartOpening and needs
            // an IOffer as the first Fire parameter. The plain OnEntry runs on every entry and asks
            // any open card cart view to close.
            _stateMachine.Configure(MegaPackSellingState.OpenPayPalShoppingCart)
                .Permit(MegaPackStateMachineTrigger.ShoppingCartOpened, MegaPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);
            // Only entries through OfferStripeButtonClicked (IOffer parameter) or
            // PaymentProcessSuccessful (IPaymentInfo parameter) raise an event.
            _stateMachine.Configure(MegaPackSellingState.StripeShoppingCart)
                .Permit(MegaPackStateMachineTrigger.PayClicked, MegaPackSellingState.PaymentProcessing)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.EnterKey)
                .Permit(MegaPackStateMachineTrigger.PayPalTabOpened, MegaPackSellingState.OpenPayPalTab)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);
            // Entered only from the Stripe cart, through PayPalTabOpened with an IPaymentInfo
            // parameter. A repeated PayPalTabOpened is ignored: it throws nothing and raises no
            // event, though Fire still pushes it onto the trigger stack. OfferPayPalButtonClicked
            // from here opens the PayPal cart, which then needs an IOffer and also raises
            // CloseStripeShoppingCart.
            _stateMachine.Configure(MegaPackSellingState.OpenPayPalTab)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.EnterKey)
                .Permit(MegaPackStateMachineTrigger.PayPalTabClosed, MegaPackSellingState.StripeShoppingCart)
                .Permit(MegaPackStateMachineTrigger.OfferPayPalButtonClicked, MegaPackSellingState.OpenPayPalShoppingCart)
                .Ignore(MegaPackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);
            // PayClicked must carry an IPaymentInfo. Of the three ways back to the Stripe cart,
            // only PaymentProcessSuccessful raises an event and so needs an IPaymentInfo.
            // CardPreCheckFail and PaymentProcessFail return silently and may be fired without
            // parameters.
            _stateMachine.Configure(MegaPackSellingState.PaymentProcessing)
                .Permit(MegaPackStateMachineTrigger.CardPreCheckFail, MegaPackSellingState.StripeShoppingCart)
                .Permit(MegaPackStateMachineTrigger.PaymentProcessSuccessful, MegaPackSellingState.StripeShoppingCart)
                .Permit(MegaPackStateMachineTrigger.PaymentProcessFail, MegaPackSellingState.StripeShoppingCart)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

            // Reached from the PayPal cart through ShoppingCartOpened and from Offer. Closing the
            // Stripe cart, the PayPal tab or PaymentProcessing also lands here rather than in
            // Completed. The trigger EnterKeyTyping shares its name with the target state and must
            // carry the key string.
            _stateMachine.Configure(MegaPackSellingState.EnterKey)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.EnterKeyTyping, MegaPackSellingState.EnterKeyTyping)
                .Permit(MegaPackStateMachineTrigger.EnterKeyGetKey, MegaPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);
            // PermitReentry re-runs OnEnterKeyTyping on every key change, so each such Fire needs
            // the current key string.
            _stateMachine.Configure(MegaPackSellingState.EnterKeyTyping)
                .PermitReentry(MegaPackStateMachineTrigger.EnterKeyTyping)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.EnterKeyAccept, MegaPackSellingState.EnterKeyAccept)
                .Permit(MegaPackStateMachineTrigger.EnterKeyGetKey, MegaPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // EnterKeyAccept needs the key string again, because the entry action reads it from
            // that trigger's own parameter. CloseClicked here skips the success dialog.
            _stateMachine.Configure(MegaPackSellingState.EnterKeyAccept)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.SuccessDialogShow, MegaPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);
            // Closing here goes straight back to Initial, so Completed is not raised on this path.
            _stateMachine.Configure(MegaPackSellingState.EnterKeyInstalled)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
            // Close and OK both end in Completed, so a Completed subscriber cannot tell which one
            // was clicked.
            _stateMachine.Configure(MegaPackSellingState.SuccessDialog)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.SuccessDialogOkClicked, MegaPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);
            // Completed is transient: OnCompleted fires CompletedEventFired to return to Initial.
            _stateMachine.Configure(MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.CompletedEventFired, MegaPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        #region Properties

        /// <summary>
        /// The private setter is used by the constructor and by the Stateless mutator lambda. After
        /// construction the value changes only through Fire.
        /// </summary>
        public MegaPackSellingState CurrentState { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// parameters reach the entry actions as one object[] argument. Actions that read
        /// parameters[0] need it present and of the type they cast to (IOffer, IPaymentInfo or a
        /// key string).
        /// </summary>
        public void Fire(MegaPackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // Because the push comes before the transition, a rejected trigger sits at the top
                // of the stack in the error message. Successful fires never pop, so the message
                // covers every trigger fired since the last failure.
                _triggersStack.Push(trigger);
                // The whole parameters array goes in as the single object argument of a fresh
                // wrapper. Example: Fire(PayClicked, info) delivers new object[] { info } to
                // OnStripeShoppingCartPayButtonClicked.
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException exc)
            {
                // The rethrown message lists the fired triggers newest first and empties the stack.
                var errMessage = new StringBuilder();
                errMessage.AppendLine(exc.Message);
                errMessage.AppendLine("Triggers stack:");
                MegaPackStateMachineTrigger outTrigger;
                while (_triggersStack.TryPop(out outTrigger))
                {
                    errMessage.AppendLine(outTrigger.ToString());
                }
                // Only InvalidOperationException is rewrapped. Cast or index errors thrown by the
                // entry actions pass through unchanged.
                throw new InvalidOperationException(errMessage.ToString(), exc);
            }
        }

        /// <summary>
        /// Builds a new wrapper on each call. Stateless matches OnEntryFrom registrations by the
        /// wrapped trigger value, so the instances need not be shared.
        /// </summary>
        private StateMachine<MegaPackSellingState, MegaPackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            MegaPackStateMachineTrigger trigger)
        {
            return new StateMachine<MegaPackSellingState, MegaPackStateMachineTrigger>.TriggerWithParameters<object>(
                trigger);
        }

        #endregion

        #region Transition methods

        /// <summary>
        /// Completed is invoked before the machine moves to Initial. The nested Fire goes through
        /// this class's Fire, so CompletedEventFired is also pushed onto the trigger stack.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(MegaPackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// A call with no parameters gives an empty array, and parameters[0] then throws
        /// IndexOutOfRangeException. A value that is not an IOffer throws InvalidCastException.
        /// </summary>
        private void OnStripeShoppingCartOpening(object param)
        {
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => StripeShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        /// <summary>
        /// Runs on entry from Offer or from the PayPal tab, because both use
        /// OfferPayPalButtonClicked, so both callers must pass an IOffer.
        /// </summary>
        private void OnPayPalShoppingCartOpening(object param)
        {
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(() => PayPalShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

        private void OnOfferShow()
        {
            _wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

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

        private void OnEnterKeyInstalledShow(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        /// <summary>
        /// Raised on entering PaymentProcessing. Handlers receive the payment info while the
        /// machine waits for CardPreCheckFail, PaymentProcessSuccessful or PaymentProcessFail.
        /// </summary>
        private void OnStripeShoppingCartPayButtonClicked(object param)
        {
            var parameters = (object[])param;
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => StripeShoppingCartPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(info)));
        }

        /// <summary>
        /// Raised when a successful payment returns the machine to the Stripe cart rather than to a
        /// state of its own. What comes next, such as CloseClicked to EnterKey, is left to the
        /// caller.
        /// </summary>
        private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
        {
            var parameters = (object[])param;
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => StripeShoppingCartPaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(info)));
        }

        /// <summary>
        /// Reads the IPaymentInfo from the PayPalTabOpened parameter. Further PayPalTabOpened
        /// triggers while the tab is open are ignored, so this runs once per opening.
        /// </summary>
        private void OnPayPalTabOpened(object param)
        {
            var parameters = (object[])param;
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(info)));
        }

        /// <summary>
        /// Raised even when the PayPal cart is opened straight from Offer, where no Stripe cart was
        /// shown.
        /// </summary>
        private void CloseStripeShoppingCartView()
        {
            _wrapper.Execute(() => CloseStripeShoppingCart?.Invoke(this, EventArgs.Empty));
        }

        #endregion

        #region Events

        public event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        public event EventHandler OfferShow;
        public event EventHandler CloseStripeShoppingCart;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        public event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        public event EventHandler EnterKeyShow;
        public event EventHandler SuccessDialog;
        /// <summary>
        /// A plain Action with no sender, invoked from OnCompleted before the machine returns to
        /// Initial.
        /// </summary>
        public event Action Completed;

        #endregion
    }
}
