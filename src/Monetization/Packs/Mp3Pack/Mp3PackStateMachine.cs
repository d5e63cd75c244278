/*
 * Runs the MP3 pack purchase flow as a Stateless state machine stored in CurrentState. The flow
 * covers an offer, a discount offer reached by closing the offer or key entry, a Stripe card cart
 * with payment processing, PayPal carts and tabs, and license key entry. Several states have
 * FromDiscount twins that keep the run on the discount branch, where closing key entry ends in
 * Completed instead of returning to DiscountOffer. Fire records each trigger and passes its
 * arguments as one object array, and entry handlers unpack them and raise public events through
 * the IExecutor. Completed fires CompletedEventFired itself to return to Initial.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.Mp3Pack
{
    public class Mp3PackStateMachine : IMp3PackStateMachine
    {
        #region Fields

        /// <summary>
        /// Each trigger passed to Fire is pushed here and kept until a refused transition drains
        /// the stack into the error message, newest first.
        /// </summary>
        private readonly ConcurrentStack<Mp3PackStateMachineTrigger> _triggersStack =
            new ConcurrentStack<Mp3PackStateMachineTrigger>();

        private readonly IExecutor _wrapper;
        private readonly StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger> _stateMachine;

        #endregion

        /// <summary>
        /// The initial parameter lets a caller start in any state. It is assigned straight to
        /// CurrentState, so that state's entry actions do not run at construction.
        /// </summary>
        public Mp3PackStateMachine(IExecutor wrapper, Mp3PackSellingState initial = Mp3PackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // Initial has no entry action, so returning to it from Completed or EnterKeyInstalled
            // raises no event.
            _stateMachine.Configure(Mp3PackSellingState.Initial)
                .Permit(Mp3PackStateMachineTrigger.OfferShow, Mp3PackSellingState.Offer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyInstalledShow, Mp3PackSellingState.EnterKeyInstalled);
            // Closing the main offer does not end the run; it moves to DiscountOffer.
            _stateMachine.Configure(Mp3PackSellingState.Offer)
                .Permit(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalShoppingCart)
                .Permit(Mp3PackStateMachineTrigger.OfferStripeButtonClicked, Mp3PackSellingState.StripeShoppingCart)
                .Permit(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked, Mp3PackSellingState.EnterKey)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);
            // Mirrors Offer but targets the FromDiscount states. Closing here is the only
            // transition that takes an offer screen directly to Completed.
            _stateMachine.Configure(Mp3PackSellingState.DiscountOffer)
                .Permit(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.OfferStripeButtonClicked, Mp3PackSellingState.StripeShoppingCartFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked, Mp3PackSellingState.EnterKeyFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);
            // Both ways in use OfferPayPalButtonClicked, from Offer or from OpenPayPalTab, so that
            // trigger must carry an IOffer as its first argument from either state. The plain
            // OnEntry also raises CloseStripeShoppingCart on every entry.
            _stateMachine.Configure(Mp3PackSellingState.OpenPayPalShoppingCart)
                .Permit(Mp3PackStateMachineTrigger.ShoppingCartOpened, Mp3PackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);
            // A cart opened from the discount branch hands over to EnterKeyFromDiscount rather
            // than EnterKey.
            _stateMachine.Configure(Mp3PackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.ShoppingCartOpened, Mp3PackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);
            // The first Fire argument depends on the entry path: OfferStripeButtonClicked carries
            // an IOffer, and PaymentProcessSuccessful carries an IPaymentInfo. Returning through
            // CardPreCheckFail, PaymentProcessFail or PayPalTabClosed matches no OnEntryFrom, so
            // no event is raised for those.
            _stateMachine.Configure(Mp3PackSellingState.StripeShoppingCart)
                .Permit(Mp3PackStateMachineTrigger.PayClicked, Mp3PackSellingState.PaymentProcessing)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.EnterKey)
                .Permit(Mp3PackStateMachineTrigger.PayPalTabOpened, Mp3PackSellingState.OpenPayPalTab)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);
            // Ignore drops a repeated PayPalTabOpened without an error and without re-running
            // OnPayPalTabOpened. The tab event is therefore raised only on entry from the Stripe
            // cart.
            _stateMachine.Configure(Mp3PackSellingState.OpenPayPalTab)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.EnterKey)
                .Permit(Mp3PackStateMachineTrigger.PayPalTabClosed, Mp3PackSellingState.StripeShoppingCart)
                .Permit(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalShoppingCart)
                .Ignore(Mp3PackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);
            _stateMachine.Configure(Mp3PackSellingState.OpenPayPalTabFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.EnterKeyFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.PayPalTabClosed, Mp3PackSellingState.StripeShoppingCartFromDiscount)
                .Ignore(Mp3PackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);
            // Every payment outcome returns to the Stripe cart, but only PaymentProcessSuccessful
            // raises an event there. A failed pre-check or payment re-enters the cart silently.
            _stateMachine.Configure(Mp3PackSellingState.PaymentProcessing)
                .Permit(Mp3PackStateMachineTrigger.CardPreCheckFail, Mp3PackSellingState.StripeShoppingCart)
                .Permit(Mp3PackStateMachineTrigger.PaymentProcessSuccessful, Mp3PackSellingState.StripeShoppingCart)
                .Permit(Mp3PackStateMachineTrigger.PaymentProcessFail, Mp3PackSellingState.StripeShoppingCart)
                // Close button was used to close window to cancel payment
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);
            _stateMachine.Configure(Mp3PackSellingState.StripeShoppingCartFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.EnterKeyFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.PayClicked, Mp3PackSellingState.PaymentProcessingFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.PayPalTabOpened, Mp3PackSellingState.OpenPayPalTabFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);
            // Same outcomes as PaymentProcessing, kept on the discount branch.
            _stateMachine.Configure(Mp3PackSellingState.PaymentProcessingFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.CardPreCheckFail, Mp3PackSellingState.StripeShoppingCartFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.PaymentProcessSuccessful, Mp3PackSellingState.StripeShoppingCartFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.PaymentProcessFail, Mp3PackSellingState.StripeShoppingCartFromDiscount)
                // Close button was used to close window to cancel payment
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

            // Closing key entry on the main branch falls back to DiscountOffer, while
            // EnterKeyGetKey goes back to the full Offer.
            _stateMachine.Configure(Mp3PackSellingState.EnterKey)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyTyping, Mp3PackSellingState.EnterKeyTyping)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);
            // Raises the same EnterKeyShow event as EnterKey. On this branch, closing ends the run
            // and EnterKeyGetKey reopens DiscountOffer.
            _stateMachine.Configure(Mp3PackSellingState.EnterKeyFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyTyping, Mp3PackSellingState.EnterKeyTypingFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);
            // Each EnterKeyTyping re-enters the state and reruns OnEnterKeyTyping with the new
            // key. EnterKeyGetFreeKey must carry the key string that OnReferalUrlOpening reads.
            _stateMachine.Configure(Mp3PackSellingState.EnterKeyTyping)
                .PermitReentry(Mp3PackStateMachineTrigger.EnterKeyTyping)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyAccept, Mp3PackSellingState.EnterKeyAccept)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.Offer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // EnterKeyAccept and EnterKeyGetFreeKey lead to the same states as on the main branch,
            // so the discount distinction ends at those steps.
            _stateMachine.Configure(Mp3PackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(Mp3PackStateMachineTrigger.EnterKeyTyping)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyAccept, Mp3PackSellingState.EnterKeyAccept)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.DiscountOffer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // OpenedReferalUrl always lands in EnterKeyTyping, even when the referral was opened
            // from EnterKeyTypingFromDiscount. That entry matches no OnEntryFrom, so no typing
            // event is raised on return.
            _stateMachine.Configure(Mp3PackSellingState.OpenReferalUrl)
                .Permit(Mp3PackStateMachineTrigger.OpenedReferalUrl, Mp3PackSellingState.EnterKeyTyping)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey), OnReferalUrlOpening);
            // Reached from either typing state; closing goes to Completed so Completed subscribers
            // are notified.
            _stateMachine.Configure(Mp3PackSellingState.EnterKeyAccept)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.SuccessDialogShow, Mp3PackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);
            // Entered only from Initial with a key string as the first argument. Closing returns
            // to Initial without passing through Completed.
            _stateMachine.Configure(Mp3PackSellingState.EnterKeyInstalled)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
            _stateMachine.Configure(Mp3PackSellingState.SuccessDialog)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.SuccessDialogOkClicked, Mp3PackSellingState.Completed)
                .OnEntry(OnSuccessDialog);
            _stateMachine.Configure(Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.CompletedEventFired, Mp3PackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Raises Completed, then fires CompletedEventFired to move from Completed back to Initial,
        /// where OfferShow or EnterKeyInstalledShow can start the next run.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(Mp3PackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        #region Properties

        public Mp3PackSellingState CurrentState { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Only InvalidOperationException, which Stateless throws for a trigger the current state
        /// does not permit, is rethrown with the trigger history and the original as the inner
        /// exception. For example, firing PayClicked while in Offer throws with PayClicked at the
        /// top of the list.
        /// </summary>
        public void Fire(Mp3PackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                _triggersStack.Push(trigger);
                // The params array is passed as one object argument, which is why each transition
                // handler casts param back to object[].
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException exc)
            {
                var errMessage = new StringBuilder();
                errMessage.AppendLine(exc.Message);
                errMessage.AppendLine("Triggers stack:");
                Mp3PackStateMachineTrigger outTrigger;
                // Draining empties the stack, so the next failure reports only triggers fired
                // after this one.
                while (_triggersStack.TryPop(out outTrigger))
                {
                    errMessage.AppendLine(outTrigger.ToString());
                }
                throw new InvalidOperationException(errMessage.ToString(), exc);
            }
        }

        /// <summary>
        /// Builds a new wrapper on each call; the machine compares only the underlying trigger
        /// value, so separate instances for the same trigger are interchangeable.
        /// </summary>
        private StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            Mp3PackStateMachineTrigger trigger)
        {
            return new StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>.TriggerWithParameters<object>(
                trigger);
        }

        #endregion

        #region Transition methods

        private void OnStripeShoppingCartOpening(object param)
        {
            // The casts run before the executor is called, so a missing or wrongly typed first
            // argument throws out of Fire before any event is raised.
            var parameters = (object[])param;
            IOffer offer = (IOffer)parameters[0];
            _wrapper.Execute(()=> StripeShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer)));
        }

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
        /// Forwards the key string supplied with EnterKeyGetFreeKey in the event args.
        /// </summary>
        private void OnReferalUrlOpening(object param)
        {
            var parameters = (object[])param;
            string key = (string)parameters[0];
            _wrapper.Execute(() => ReferalUrlOpening?.Invoke(this, new KeyChangedEventArgs(key)));
        }

        private void OnStripeShoppingCartPayButtonClicked(object param)
        {
            // Index 0 must be the IPaymentInfo supplied with PayClicked.
            var parameters = (object[])param;
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => StripeShoppingCartPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(info)));
        }

        /// <summary>
        /// Runs only when a Stripe cart state is re-entered through PaymentProcessSuccessful, whose
        /// first argument must be an IPaymentInfo.
        /// </summary>
        private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
        {
            var parameters = (object[])param;
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => StripeShoppingCartPaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(info)));
        }

        /// <summary>
        /// Runs on entry into either PayPal tab state via PayPalTabOpened; later PayPalTabOpened
        /// triggers are ignored there.
        /// </summary>
        private void OnPayPalTabOpened(object param)
        {
            var parameters = (object[])param;
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(info)));
        }

        /// <summary>
        /// Registered with plain OnEntry on both PayPal cart states, so it runs on every entry to
        /// them and takes no arguments.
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
        public event EventHandler DiscountOfferShow;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;
        public event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        public event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        public event EventHandler EnterKeyShow;
        public event EventHandler SuccessDialog;

        public event Action Completed;
        #endregion
    }
}
