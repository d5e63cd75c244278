/*
 * Drives the gold pack sale through its screens as a Stateless state machine whose state lives in
 * CurrentState. Callers move the flow forward with Fire, giving a trigger and, for some triggers,
 * one argument. The configured transitions pick the next state, and entry actions turn each
 * arrival into one of the public events, raised through the IExecutor given to the constructor.
 * Several cart and key screens have a FromDiscount twin reached from DiscountOffer, whose Close
 * transitions lead toward Completed instead of back to DiscountOffer. Reaching Completed raises
 * Completed and then fires the machine back to Initial.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.Gold
{
    public class GoldPackStateMachine : IGoldPackStateMachine
    {
        #region Fields

        /// <summary>
        /// Holds every trigger passed to Fire since the last failure, newest on top. Nothing pops
        /// it on success; Fire drains it only to list the trigger history in the message of a
        /// rejected trigger.
        /// </summary>
        private readonly ConcurrentStack<GoldPackStateMachineTrigger> _triggersStack =
            new ConcurrentStack<GoldPackStateMachineTrigger>();

        /// <summary>
        /// Every event is raised inside an action given to this executor, so whether handlers run
        /// on the caller's thread or another one is up to it.
        /// </summary>
        private readonly IExecutor _wrapper;
        private readonly StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger> _stateMachine;

        #endregion

        public GoldPackStateMachine(IExecutor wrapper, GoldPackSellingState initial = GoldPackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            // Stateless reads and writes the state only through these two lambdas, so CurrentState
            // is the single store of the state, and a machine built with another initial value
            // starts there.
            _stateMachine = new StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>(() => CurrentState, s => CurrentState = s);

            // Initial accepts only OfferShow and EnterKeyInstalledShow; any other trigger makes
            // Stateless throw InvalidOperationException, which Fire rewraps. Initial has no entry
            // action, so returning here raises nothing.
            _stateMachine.Configure(GoldPackSellingState.Initial)
                .Permit(GoldPackStateMachineTrigger.OfferShow, GoldPackSellingState.Offer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyInstalledShow, GoldPackSellingState.EnterKeyInstalled);
            // Closing the first offer leads to DiscountOffer, not to the end. OnOfferShow runs on
            // every entry, including a return from EnterKey by EnterKeyGetKey.
            _stateMachine.Configure(GoldPackSellingState.Offer)
                .Permit(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, GoldPackSellingState.OpenPayPalShoppingCart)
                .Permit(GoldPackStateMachineTrigger.OfferStripeButtonClicked, GoldPackSellingState.StripeShoppingCart)
                .Permit(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, GoldPackSellingState.EnterKey)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);
            // The same buttons as Offer, but each leads to a FromDiscount twin, and closing here
            // ends the sale in Completed.
            _stateMachine.Configure(GoldPackSellingState.DiscountOffer)
                .Permit(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, GoldPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(GoldPackStateMachineTrigger.OfferStripeButtonClicked, GoldPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, GoldPackSellingState.EnterKeyFromDiscount)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);
            // Reached from Offer, DiscountOffer or OpenPayPalTab, always by
            // OfferPayPalButtonClicked, so each entry needs the IOffer argument that
            // OnPayPalShoppingCartOpening reads. The plain OnEntry also raises
            // CloseStripeShoppingCart on every entry. ShoppingCartOpened then moves on to
            // EnterKey.
            _stateMachine.Configure(GoldPackSellingState.OpenPayPalShoppingCart)
                .Permit(GoldPackStateMachineTrigger.ShoppingCartOpened, GoldPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);
            _stateMachine.Configure(GoldPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(GoldPackStateMachineTrigger.ShoppingCartOpened, GoldPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);
            // StripeShoppingCartOpening is raised only on entry by OfferStripeButtonClicked
            // (argument: IOffer), and StripeShoppingCartPaymentProcessSuccessful only on entry by
            // PaymentProcessSuccessful (argument: IPaymentInfo). Returns by CardPreCheckFail,
            // PaymentProcessFail or PayPalTabClosed raise no event.
            _stateMachine.Configure(GoldPackSellingState.StripeShoppingCart)
                .Permit(GoldPackStateMachineTrigger.PayClicked, GoldPackSellingState.PaymentProcessing)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.EnterKey)
                .Permit(GoldPackStateMachineTrigger.PayPalTabOpened, GoldPackSellingState.OpenPayPalTab)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);
            // Ignore drops a repeated PayPalTabOpened without leaving the state or raising
            // PayPalTabOpened again; without it Stateless would throw. Entry from the Stripe cart
            // by PayPalTabOpened needs an IPaymentInfo argument.
            _stateMachine.Configure(GoldPackSellingState.OpenPayPalTab)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.EnterKey)
                .Permit(GoldPackStateMachineTrigger.PayPalTabClosed, GoldPackSellingState.StripeShoppingCart)
                .Permit(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, GoldPackSellingState.OpenPayPalShoppingCart)
                .Ignore(GoldPackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);
            // PayPalTabClosed returns to the discounted Stripe cart, so the sale stays on the
            // discount path.
            _stateMachine.Configure(GoldPackSellingState.OpenPayPalTabFromDiscount)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.EnterKeyFromDiscount)
                .Permit(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, GoldPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(GoldPackStateMachineTrigger.PayPalTabClosed, GoldPackSellingState.StripeShoppingCartFromDiscount)
                .Ignore(GoldPackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);
            // All three payment outcomes return to the Stripe cart, where only
            // PaymentProcessSuccessful has an entry action. Entry by PayClicked needs an
            // IPaymentInfo argument.
            _stateMachine.Configure(GoldPackSellingState.PaymentProcessing)
                .Permit(GoldPackStateMachineTrigger.CardPreCheckFail, GoldPackSellingState.StripeShoppingCart)
                .Permit(GoldPackStateMachineTrigger.PaymentProcessSuccessful, GoldPackSellingState.StripeShoppingCart)
                .Permit(GoldPackStateMachineTrigger.PaymentProcessFail, GoldPackSellingState.StripeShoppingCart)
                // Close button was used to close window to cancel payment
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);
            _stateMachine.Configure(GoldPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.EnterKeyFromDiscount)
                .Permit(GoldPackStateMachineTrigger.PayClicked, GoldPackSellingState.PaymentProcessingFromDiscount)
                .Permit(GoldPackStateMachineTrigger.PayPalTabOpened, GoldPackSellingState.OpenPayPalTabFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);
            // Mirrors PaymentProcessing, but every outcome and Close stay on the discount path.
            _stateMachine.Configure(GoldPackSellingState.PaymentProcessingFromDiscount)
                .Permit(GoldPackStateMachineTrigger.CardPreCheckFail, GoldPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(GoldPackStateMachineTrigger.PaymentProcessSuccessful, GoldPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(GoldPackStateMachineTrigger.PaymentProcessFail, GoldPackSellingState.StripeShoppingCartFromDiscount)
                // Close button was used to close window to cancel payment
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

            // OnEnterKeyShow runs on every entry, whether by OfferAlreadyHaveKeyClicked,
            // ShoppingCartOpened or Close from a cart state.
            _stateMachine.Configure(GoldPackSellingState.EnterKey)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyTyping, GoldPackSellingState.EnterKeyTyping)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);
            _stateMachine.Configure(GoldPackSellingState.EnterKeyFromDiscount)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.EnterKeyTyping, GoldPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);
            // PermitReentry makes each EnterKeyTyping trigger leave and re-enter this state, so
            // OnEnterKeyTyping raises EnterKeyTyping with the string passed to Fire every time.
            // Arrival by OpenedReferalUrl raises nothing.
            _stateMachine.Configure(GoldPackSellingState.EnterKeyTyping)
                .PermitReentry(GoldPackStateMachineTrigger.EnterKeyTyping)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyAccept, GoldPackSellingState.EnterKeyAccept)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.Offer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // EnterKeyAccept and EnterKeyGetFreeKey lead to the shared states, so after
            // OpenReferalUrl the flow continues in the normal-path EnterKeyTyping.
            _stateMachine.Configure(GoldPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(GoldPackStateMachineTrigger.EnterKeyTyping)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.EnterKeyAccept, GoldPackSellingState.EnterKeyAccept)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.DiscountOffer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);
            // EnterKeyGetFreeKey must carry a string, which is handed to ReferalUrlOpening.
            _stateMachine.Configure(GoldPackSellingState.OpenReferalUrl)
                .Permit(GoldPackStateMachineTrigger.OpenedReferalUrl, GoldPackSellingState.EnterKeyTyping)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyGetFreeKey), OnReferalUrlOpening);
            // Entered by EnterKeyAccept with the key string; the machine waits here until
            // SuccessDialogShow or CloseClicked is fired.
            _stateMachine.Configure(GoldPackSellingState.EnterKeyAccept)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.SuccessDialogShow, GoldPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);
            // A separate short path for an installed key: Close returns straight to Initial, so
            // the Completed state and event are never reached from here.
            _stateMachine.Configure(GoldPackSellingState.EnterKeyInstalled)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);
            _stateMachine.Configure(GoldPackSellingState.SuccessDialog)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.SuccessDialogOkClicked, GoldPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);
            // Completed permits only CompletedEventFired, which OnCompleted fires itself.
            _stateMachine.Configure(GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.CompletedEventFired, GoldPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        private void OnCompleted()
        {
            // Completed handlers run before the return to Initial, in the same executor action, so
            // they still see CurrentState as Completed. If a handler throws, the Fire is skipped
            // and the machine stays in Completed.
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(GoldPackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() => SuccessDialog?.Invoke(this, EventArgs.Empty));
        }

        #region Properties

        /// <summary>
        /// Written only by the constructor and the Stateless setter lambda.
        /// </summary>
        public GoldPackSellingState CurrentState { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// All arguments travel as one object: the params array itself is the single argument of a
        /// TriggerWithParameters&lt;object&gt;, and entry actions cast it back to object[] and read
        /// element 0. So Fire(GoldPackStateMachineTrigger.EnterKeyTyping, "ABC") hands "ABC" to
        /// OnEnterKeyTyping, while the same trigger fired with no argument fails at parameters[0].
        /// </summary>
        public void Fire(GoldPackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // Pushed before firing, so a rejected trigger is the first one listed.
                _triggersStack.Push(trigger);
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (InvalidOperationException exc)
            {
                var errMessage = new StringBuilder();
                errMessage.AppendLine(exc.Message);
                errMessage.AppendLine("Triggers stack:");
                GoldPackStateMachineTrigger outTrigger;
                // Drains the stack newest first; the next failure therefore lists only triggers
                // fired after this one.
                while (_triggersStack.TryPop(out outTrigger))
                {
                    errMessage.AppendLine(outTrigger.ToString());
                }
                // Only InvalidOperationException is wrapped, including one thrown by a handler
                // that the executor runs synchronously; any other exception passes through as it
                // is.
                throw new InvalidOperationException(errMessage.ToString(), exc);
            }
        }

        /// <summary>
        /// A fresh wrapper on each call is enough, because Stateless matches configured and fired
        /// triggers by the enum value they wrap.
        /// </summary>
        private StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            GoldPackStateMachineTrigger trigger)
        {
            return new StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>.TriggerWithParameters<object>(
                trigger);
        }

        #endregion

        #region Transition methods

        private void OnStripeShoppingCartOpening(object param)
        {
            // The argument is cast here, outside the executor action, so a wrong argument type
            // fails inside the Fire call.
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
            // The key string comes from the EnterKeyTyping trigger's first argument.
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
            // Raised from Initial by EnterKeyInstalledShow with the installed key.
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
            // PayClicked carries the IPaymentInfo; this is raised on entering either payment
            // processing state.
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => StripeShoppingCartPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(info)));
        }

        private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
        {
            var parameters = (object[])param;
            // Raised only on the return from payment processing by PaymentProcessSuccessful.
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            _wrapper.Execute(() => StripeShoppingCartPaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(info)));
        }

        private void OnPayPalTabOpened(object param)
        {
            var parameters = (object[])param;
            IPaymentInfo info = (IPaymentInfo)parameters[0];
            // Raised only on entry by PayPalTabOpened, not for a repeat that the tab state
            // ignores.
            _wrapper.Execute(() => PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(info)));
        }

        private void CloseStripeShoppingCartView()
        {
            // Raised on every entry to either PayPal shopping cart state.
            _wrapper.Execute(() => CloseStripeShoppingCart?.Invoke(this, EventArgs.Empty));
        }

        #endregion

        #region Events

        /// <summary>
        /// Handlers of these events run through the executor; the ones with arguments get the value
        /// passed to Fire.
        /// </summary>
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

        /// <summary>
        /// A plain Action, raised with no arguments just before the machine returns to Initial.
        /// </summary>
        public event Action Completed;
        #endregion
    }
}
