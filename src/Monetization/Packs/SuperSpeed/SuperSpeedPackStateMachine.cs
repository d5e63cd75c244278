/*
 * Drives the purchase dialog flow for the SuperSpeed pack as a Stateless state machine, turning
 * caller triggers into UI events. Callers push triggers through Fire, optionally with one argument
 * such as an offer, payment info or key string. The machine moves between offer, discount offer,
 * Stripe cart, PayPal cart and tab, key entry and success states, and entry handlers raise the
 * matching public event through the injected executor. An "Offer" branch and a parallel
 * "FromDiscount" branch mirror each other, differing mainly in where Close and EnterKeyGetKey
 * lead. Completed raises its own event and then resets the machine to Initial.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.SuperSpeed
{
    /// <summary>
    /// Each state's entry handlers are the only places events are raised, so an event fires only
    /// when a trigger actually moves the machine into the matching state.
    /// </summary>
    public class SuperSpeedPackStateMachine : ISuperSpeedPackStateMachine 
    {
        //------------------------------------------
        // EVENTS:
        public event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        /// <summary>
        /// Raised on entry to either PayPal cart state, whether from an offer or from an open
        /// PayPal tab.
        /// </summary>
        public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        public event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        public event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        /// <summary>
        /// Raised on every entry to either PayPal cart state, regardless of the trigger that led
        /// there.
        /// </summary>
        public event EventHandler CloseStripeShoppingCart;

        /// <summary>
        /// Raised on every entry to Offer, including the return from key entry via EnterKeyGetKey.
        /// </summary>
        public event EventHandler OfferShow;
        public event EventHandler DiscountOfferShow;
        public event EventHandler EnterKeyShow;
        
        /// <summary>
        /// Raised on each keystroke, because the typing states permit reentry on EnterKeyTyping and
        /// rerun their entry handler with the new key.
        /// </summary>
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler SuccessDialog;

        /// <summary>
        /// Raised only when moving from a Stripe cart state into a tab state; further
        /// PayPalTabOpened triggers while the tab is open are ignored and raise nothing.
        /// </summary>
        public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;

        /// <summary>
        /// Raised only when Initial is left via EnterKeyInstalledShow, which bypasses the offer
        /// flow entirely.
        /// </summary>
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        //------------------------------------------

        private readonly IExecutor _wrapper;
        /// <summary>
        /// Reads and writes CurrentState through the accessor pair given in the constructor, so the
        /// property and the machine never disagree.
        /// </summary>
        private readonly StateMachine<SuperSpeedPackSellingState, SuperSpeedPackStateMachineTrigger> _stateMachine;

        /// <summary>
        /// Stateless writes this through the mutator lambda on each transition; the private setter
        /// is otherwise used only for the starting value.
        /// </summary>
        public SuperSpeedPackSellingState CurrentState { get; private set; }

        /// <summary>
        /// The initial argument lets a caller resume at any state; assigning it raises no event,
        /// because only transitions run entry handlers.
        /// </summary>
        public SuperSpeedPackStateMachine(IExecutor wrapper, 
            SuperSpeedPackSellingState initial = SuperSpeedPackSellingState.Initial)
        {
            _wrapper = wrapper;
            // initial state
            CurrentState = initial;

            // bind state machine to inner property
            _stateMachine = new StateMachine<SuperSpeedPackSellingState, SuperSpeedPackStateMachineTrigger>(
                () => CurrentState, s => CurrentState = s);

            // set state machine behaviors
            _stateMachine.Configure(SuperSpeedPackSellingState.Initial)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferShow, SuperSpeedPackSellingState.Offer)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyInstalledShow, SuperSpeedPackSellingState.EnterKeyInstalled);

            //------------------------------------------
            // STRIPE BEHAVIOURS:

            _stateMachine.Configure(SuperSpeedPackSellingState.Offer)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, SuperSpeedPackSellingState.OpenPayPalShoppingCart)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferStripeButtonClicked, SuperSpeedPackSellingState.StripeShoppingCart)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SuperSpeedPackSellingState.EnterKey)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Reached by closing the Offer or the plain EnterKey screen. Closing here ends the
            // flow in Completed, and every branch entered from here uses the FromDiscount
            // variants, so later Close clicks also end in Completed.
            _stateMachine.Configure(SuperSpeedPackSellingState.DiscountOffer)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, SuperSpeedPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferStripeButtonClicked, SuperSpeedPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // OnEntryFrom runs only when entry comes through OfferPayPalButtonClicked, so the
            // offer argument is required for that trigger; OnEntry runs on every entry and closes
            // any open Stripe cart view.
            _stateMachine.Configure(SuperSpeedPackSellingState.OpenPayPalShoppingCart)
                .Permit(SuperSpeedPackStateMachineTrigger.PayPalShoppingCartOpened, SuperSpeedPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);

            // Same as the plain PayPal cart state, but PayPalShoppingCartOpened leads to the
            // discount-branch key entry.
            _stateMachine.Configure(SuperSpeedPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.PayPalShoppingCartOpened, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);

            // Entry from OfferStripeButtonClicked raises the cart-opening event; entry from
            // PaymentProcessSuccessful raises the success event. Entry via CardPreCheckFail,
            // PaymentProcessFail or PayPalTabClosed raises nothing, so the cart stays as the view
            // left it.
            _stateMachine.Configure(SuperSpeedPackSellingState.StripeShoppingCart)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.EnterKey)
                .Permit(SuperSpeedPackStateMachineTrigger.PayClicked, SuperSpeedPackSellingState.PaymentProcessing)
                .Permit(SuperSpeedPackStateMachineTrigger.PayPalTabOpened, SuperSpeedPackSellingState.OpenPayPalTab)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);

            // Every payment outcome returns to the Stripe cart, and only the successful one raises
            // an event on arrival. For example, Fire(PayClicked, info) enters here and raises the
            // pay-button event, then Fire(PaymentProcessFail) goes back silently.
            _stateMachine.Configure(SuperSpeedPackSellingState.PaymentProcessing)
                .Permit(SuperSpeedPackStateMachineTrigger.CardPreCheckFail, SuperSpeedPackSellingState.StripeShoppingCart)
                .Permit(SuperSpeedPackStateMachineTrigger.PaymentProcessSuccessful, SuperSpeedPackSellingState.StripeShoppingCart)
                .Permit(SuperSpeedPackStateMachineTrigger.PaymentProcessFail, SuperSpeedPackSellingState.StripeShoppingCart)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

            // Mirror of the Stripe cart for the discount branch; Close here leads to
            // EnterKeyFromDiscount rather than EnterKey.
            _stateMachine.Configure(SuperSpeedPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.PayClicked, SuperSpeedPackSellingState.PaymentProcessingFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.PayPalTabOpened, SuperSpeedPackSellingState.OpenPayPalTabFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);

            // Mirror of PaymentProcessing, so all outcomes stay on the discount branch.
            _stateMachine.Configure(SuperSpeedPackSellingState.PaymentProcessingFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.CardPreCheckFail, SuperSpeedPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.PaymentProcessSuccessful, SuperSpeedPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.PaymentProcessFail, SuperSpeedPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

            //------------------------------------------
            // PAYPAL TAB BEHAVIOURS:

            _stateMachine.Configure(SuperSpeedPackSellingState.OpenPayPalTab)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.EnterKey)
                .Permit(SuperSpeedPackStateMachineTrigger.PayPalTabClosed, SuperSpeedPackSellingState.StripeShoppingCart)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, SuperSpeedPackSellingState.OpenPayPalShoppingCart)
                .Ignore(SuperSpeedPackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);

            // Mirror of OpenPayPalTab; closing the tab returns to the discount Stripe cart, and
            // choosing PayPal opens the discount PayPal cart.
            _stateMachine.Configure(SuperSpeedPackSellingState.OpenPayPalTabFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, SuperSpeedPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.PayPalTabClosed, SuperSpeedPackSellingState.StripeShoppingCartFromDiscount)
                .Ignore(SuperSpeedPackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);

            //------------------------------------------
            // ENTER KEY BEHAVIOURS:

            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKey)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.DiscountOffer)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyTyping, SuperSpeedPackSellingState.EnterKeyTyping)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Differs from EnterKey only in its targets: Close completes the flow, and
            // EnterKeyGetKey returns to the discount offer rather than the first offer.
            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyTyping, SuperSpeedPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry makes each EnterKeyTyping trigger exit and re-enter this state, so
            // OnEntryFrom reruns with the latest key string.
            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKeyTyping)
                .PermitReentry(SuperSpeedPackStateMachineTrigger.EnterKeyTyping)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.DiscountOffer)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyAccept, SuperSpeedPackSellingState.EnterKeyAccept)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead to the same EnterKeyAccept state, so after acceptance the
            // flow no longer depends on the branch it came from.
            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(SuperSpeedPackStateMachineTrigger.EnterKeyTyping)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyAccept, SuperSpeedPackSellingState.EnterKeyAccept)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // EnterKeyAccept must carry the key as its argument, because the entry handler reads
            // it from the first parameter.
            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKeyAccept)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.SuccessDialogShow, SuperSpeedPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Close here returns straight to Initial instead of going through Completed, so the
            // Completed event is not raised on this path.
            _stateMachine.Configure(SuperSpeedPackSellingState.EnterKeyInstalled)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyInstalledShow), 
                OnEnterKeyInstalledShow);

            // Close and OK lead to the same Completed state.
            _stateMachine.Configure(SuperSpeedPackSellingState.SuccessDialog)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.SuccessDialogOkClicked, SuperSpeedPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // CompletedEventFired is the only way out, and OnCompleted fires it itself, so
            // Completed is a pass-through back to Initial.
            _stateMachine.Configure(SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.CompletedEventFired, SuperSpeedPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Raises Completed and then fires CompletedEventFired, both inside the executor call,
        /// returning the machine to Initial so a new OfferShow or EnterKeyInstalledShow can start
        /// the next cycle.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();

                // Resolving StateMachine deadlock
                Fire(SuperSpeedPackStateMachineTrigger.CompletedEventFired);
            });
        }

        /// <summary>
        /// Raised on every entry to SuccessDialog; the only way in is SuccessDialogShow from
        /// EnterKeyAccept.
        /// </summary>
        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Records each fired trigger. Entries build up across calls and are drained only when a
        /// transition fails, which empties the stack.
        /// </summary>
        private readonly ConcurrentStack<SuperSpeedPackStateMachineTrigger> _triggersStack = new ConcurrentStack<SuperSpeedPackStateMachineTrigger>(); 
                
        /// <summary>
        /// Every trigger is sent as a one-argument trigger whose argument is the whole parameters
        /// array. For example, Fire(OfferStripeButtonClicked, offer) hands new object[] { offer }
        /// to OnStripeShoppingCartOpening, which takes element 0. A trigger whose entry handler
        /// reads an argument must be fired with at least one, or that indexing throws.
        /// </summary>
        public void Fire(SuperSpeedPackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // Pushed before firing, so a trigger that fails is itself the first entry in the
                // error message.
                _triggersStack.Push(trigger);
                // Stateless throws InvalidOperationException when the current state has no Permit,
                // PermitReentry or Ignore for the trigger.
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (System.InvalidOperationException e)
            {
                var errMessage = new StringBuilder();
                errMessage.AppendLine(e.Message);
                errMessage.AppendLine("Triggers stack:");
                
                SuperSpeedPackStateMachineTrigger item;
                // TryPop returns the most recent trigger first, so the message lists history
                // newest to oldest.
                while (_triggersStack.TryPop(out item))
                {
                    errMessage.AppendLine(item.ToString());
                }
                // The original exception is kept as the inner exception, so its stack trace
                // survives alongside the trigger history.
                throw new System.InvalidOperationException(errMessage.ToString(), e);
            }
        }

        /// <summary>
        /// Unlike the other events, this one is an Action with no sender or arguments.
        /// </summary>
        public event Action Completed;
        
        /// <summary>
        /// Builds a new wrapper on each call. Stateless matches OnEntryFrom and Fire on the
        /// underlying trigger value, so separate instances of the same trigger still line up.
        /// </summary>
        private StateMachine<SuperSpeedPackSellingState, SuperSpeedPackStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger trigger)
        {
            return new StateMachine<SuperSpeedPackSellingState, SuperSpeedPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
        }

        #region Stripe Dispatchers

        /// <summary>
        /// Receives the parameters array from Fire as a single object; the offer is its first
        /// element.
        /// </summary>
        private void OnPayPalShoppingCartOpening(object param)
        {
            // The argument is cast before the executor call, so a wrong type or a missing argument
            // throws inside Fire rather than later in the executor.
            var offer = (IOffer)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                PayPalShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer));
            });
        }

        #endregion

        #region StateMachine Dispatchers

        /// <summary>
        /// Handlers without parameters, such as this one, run on every entry and need no trigger
        /// argument.
        /// </summary>
        private void OnOfferShow()
        {
            _wrapper.Execute(() =>
            {
                OfferShow?.Invoke(this, EventArgs.Empty);
            });
        }
        
        private void OnDiscountOfferShow()
        {
            _wrapper.Execute(() =>
            {
                DiscountOfferShow?.Invoke(this, EventArgs.Empty);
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
        /// Runs on each reentry of a typing state, so subscribers receive every intermediate key
        /// value in turn.
        /// </summary>
        private void OnEnterKeyTyping(object param)
        {
            // Cast before the executor call, so the captured key is fixed for this keystroke.
            var key = (string)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnEnterKeyAccept(object param)
        {
            var key = (string)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        /// <summary>
        /// Expects the key string as the first argument of EnterKeyInstalledShow.
        /// </summary>
        private void OnEnterKeyInstalledShow(object param)
        {
            var key = (string)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        /// <summary>
        /// Shared by both Stripe cart states, since each is entered from its offer by
        /// OfferStripeButtonClicked with the offer as argument.
        /// </summary>
        private void OnStripeShoppingCartOpening(object param)
        {
            var offer = (IOffer)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                StripeShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer));
            });
        }

        /// <summary>
        /// Runs only when a payment-processing state is entered via PayClicked; payment info is the
        /// first argument.
        /// </summary>
        private void OnStripeShoppingCartPayButtonClicked(object param)
        {
            var paymentInfo = (IPaymentInfo)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                StripeShoppingCartPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(paymentInfo));
            });
        }

        /// <summary>
        /// Expects PaymentProcessSuccessful to be fired with the payment info, because that
        /// trigger's entry into the Stripe cart reads it.
        /// </summary>
        private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
        {
            var paymentInfo = (IPaymentInfo)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                StripeShoppingCartPaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(paymentInfo));
            });
        }

        /// <summary>
        /// Shared by both PayPal tab states, which are entered only via PayPalTabOpened carrying
        /// payment info.
        /// </summary>
        private void OnPayPalTabOpened(object param)
        {
            var paymentInfo = (IPaymentInfo)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(paymentInfo));
            });
        }

        /// <summary>
        /// Registered with OnEntry on both PayPal cart states, so the Stripe cart view is closed
        /// whichever trigger leads to PayPal.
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
