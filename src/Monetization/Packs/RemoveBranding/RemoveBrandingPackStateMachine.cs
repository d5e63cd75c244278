/*
 * Drives the remove-branding purchase dialog as a Stateless state machine: callers fire triggers
 * for user actions and payment outcomes, and entering most states raises a matching event, always
 * through the injected executor, for UI or payment code to handle. A run starts at Initial with
 * OfferShow or EnterKeyInstalledShow. Closing the first Offer leads to DiscountOffer, whose
 * FromDiscount states mirror the Stripe cart, PayPal and enter-key states but close to Completed
 * instead of looping back. Trigger arguments travel as one object[] that entry handlers unpack at
 * index 0. Reaching Completed raises Completed and then fires CompletedEventFired, which returns
 * the machine to Initial.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs.RemoveBranding
{
    /// <summary>
    /// Callers only fire triggers and listen to events; CurrentState shows where the flow is. No
    /// shown transition leads from a FromDiscount state back to Offer, so the discount offer
    /// appears at most once before Completed or a fresh start from Initial.
    /// </summary>
    public class RemoveBrandingPackStateMachine : IRemoveBrandingPackStateMachine 
    {
        //------------------------------------------
        // EVENTS:
        public event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        /// <summary>
        /// Raised on entry to OpenPayPalShoppingCart or its FromDiscount twin, but only via
        /// OfferPayPalButtonClicked, carrying the IOffer passed with that trigger.
        /// </summary>
        public event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        /// <summary>
        /// Raised on entry to PaymentProcessing or PaymentProcessingFromDiscount via PayClicked,
        /// with the IPaymentInfo given to Fire.
        /// </summary>
        public event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        /// <summary>
        /// Raised when PaymentProcessSuccessful brings the machine back into a Stripe cart state;
        /// CardPreCheckFail and PaymentProcessFail return to the same state without raising
        /// anything.
        /// </summary>
        public event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        /// <summary>
        /// Raised on every entry into either OpenPayPalShoppingCart state, whatever the trigger.
        /// </summary>
        public event EventHandler CloseStripeShoppingCart;

        /// <summary>
        /// Raised on every entry into Offer, including returns from EnterKey or EnterKeyTyping via
        /// EnterKeyGetKey.
        /// </summary>
        public event EventHandler OfferShow;
        public event EventHandler DiscountOfferShow;
        public event EventHandler EnterKeyShow;
        
        /// <summary>
        /// Raised on the first typing trigger and again on each re-entry, so handlers always
        /// receive the latest key.
        /// </summary>
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler SuccessDialog;

        public event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;

        /// <summary>
        /// Raised only from Initial via EnterKeyInstalledShow; closing that state returns to
        /// Initial without raising Completed.
        /// </summary>
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        //------------------------------------------

        private readonly IExecutor _wrapper;
        /// <summary>
        /// Created with an accessor and mutator over CurrentState, so the property is the only
        /// storage of the state.
        /// </summary>
        private readonly StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger> _stateMachine;

        /// <summary>
        /// Set by the constructor or by the machine's mutator during transitions; no outside setter
        /// exists.
        /// </summary>
        public RemoveBrandingPackSellingState CurrentState { get; private set; }

        /// <summary>
        /// The initial argument lets a caller start in any state, but because it is only stored, no
        /// entry action or event runs for that starting state.
        /// </summary>
        public RemoveBrandingPackStateMachine(IExecutor wrapper, 
            RemoveBrandingPackSellingState initial = RemoveBrandingPackSellingState.Initial)
        {
            _wrapper = wrapper;
            // initial state
            CurrentState = initial;

            // bind state machine to inner property
            _stateMachine = new StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger>(
                () => CurrentState, s => CurrentState = s);

            // set state machine behaviors
            _stateMachine.Configure(RemoveBrandingPackSellingState.Initial)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferShow, RemoveBrandingPackSellingState.Offer)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow, RemoveBrandingPackSellingState.EnterKeyInstalled);

            //------------------------------------------
            // STRIPE BEHAVIOURS:

            _stateMachine.Configure(RemoveBrandingPackSellingState.Offer)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, RemoveBrandingPackSellingState.OpenPayPalShoppingCart)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferStripeButtonClicked, RemoveBrandingPackSellingState.StripeShoppingCart)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, RemoveBrandingPackSellingState.EnterKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Second chance after the first Offer is closed; every exit here goes to a
            // FromDiscount state, and closing ends the run in Completed.
            _stateMachine.Configure(RemoveBrandingPackSellingState.DiscountOffer)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, RemoveBrandingPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferStripeButtonClicked, RemoveBrandingPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // The opening event is queued before CloseStripeShoppingCart because entry actions run
            // in registration order. Entering from OpenPayPalTab is also via
            // OfferPayPalButtonClicked, so both events fire on either path.
            _stateMachine.Configure(RemoveBrandingPackSellingState.OpenPayPalShoppingCart)
                .Permit(RemoveBrandingPackStateMachineTrigger.PayPalShoppingCartOpened, RemoveBrandingPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);

            _stateMachine.Configure(RemoveBrandingPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.PayPalShoppingCartOpened, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked), OnPayPalShoppingCartOpening)
                .OnEntry(CloseStripeShoppingCartView);

            // Entry through CloseClicked from PaymentProcessing is not possible here, but returns
            // from PaymentProcessing or OpenPayPalTab do land here; only entry via
            // OfferStripeButtonClicked or PaymentProcessSuccessful raises an event.
            _stateMachine.Configure(RemoveBrandingPackSellingState.StripeShoppingCart)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.EnterKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.PayClicked, RemoveBrandingPackSellingState.PaymentProcessing)
                .Permit(RemoveBrandingPackStateMachineTrigger.PayPalTabOpened, RemoveBrandingPackSellingState.OpenPayPalTab)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);

            // Entered only from StripeShoppingCart via PayClicked. Every payment outcome returns
            // to the cart, and CloseClicked abandons the payment for EnterKey.
            _stateMachine.Configure(RemoveBrandingPackSellingState.PaymentProcessing)
                .Permit(RemoveBrandingPackStateMachineTrigger.CardPreCheckFail, RemoveBrandingPackSellingState.StripeShoppingCart)
                .Permit(RemoveBrandingPackStateMachineTrigger.PaymentProcessSuccessful, RemoveBrandingPackSellingState.StripeShoppingCart)
                .Permit(RemoveBrandingPackStateMachineTrigger.PaymentProcessFail, RemoveBrandingPackSellingState.StripeShoppingCart)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

            // Mirrors StripeShoppingCart, but closing leads to EnterKeyFromDiscount so the flow
            // cannot reach a new discount offer.
            _stateMachine.Configure(RemoveBrandingPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.PayClicked, RemoveBrandingPackSellingState.PaymentProcessingFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.PayPalTabOpened, RemoveBrandingPackSellingState.OpenPayPalTabFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferStripeButtonClicked), OnStripeShoppingCartOpening)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.PaymentProcessSuccessful), OnStripeShoppingCartPaymentProcessSuccessful);

            // Mirrors PaymentProcessing, with every exit staying in the FromDiscount branch.
            _stateMachine.Configure(RemoveBrandingPackSellingState.PaymentProcessingFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.CardPreCheckFail, RemoveBrandingPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.PaymentProcessSuccessful, RemoveBrandingPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.PaymentProcessFail, RemoveBrandingPackSellingState.StripeShoppingCartFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.PayClicked), OnStripeShoppingCartPayButtonClicked);

            //------------------------------------------
            // PAYPAL TAB BEHAVIOURS:

            _stateMachine.Configure(RemoveBrandingPackSellingState.OpenPayPalTab)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.EnterKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.PayPalTabClosed, RemoveBrandingPackSellingState.StripeShoppingCart)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, RemoveBrandingPackSellingState.OpenPayPalShoppingCart)
                .Ignore(RemoveBrandingPackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);

            // Ignore makes repeated PayPalTabOpened triggers a no-op, so they neither throw nor
            // raise PayPalTabOpened again; the event is raised once on entry from the cart.
            _stateMachine.Configure(RemoveBrandingPackSellingState.OpenPayPalTabFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, RemoveBrandingPackSellingState.OpenPayPalShoppingCartFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.PayPalTabClosed, RemoveBrandingPackSellingState.StripeShoppingCartFromDiscount)
                .Ignore(RemoveBrandingPackStateMachineTrigger.PayPalTabOpened)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.PayPalTabOpened), OnPayPalTabOpened);

            //------------------------------------------
            // ENTER KEY BEHAVIOURS:

            _stateMachine.Configure(RemoveBrandingPackSellingState.EnterKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, RemoveBrandingPackSellingState.EnterKeyTyping)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Same view as EnterKey, but closing completes the run and EnterKeyGetKey returns to
            // DiscountOffer rather than Offer.
            _stateMachine.Configure(RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, RemoveBrandingPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry runs the entry action again on every EnterKeyTyping trigger, raising
            // EnterKeyTyping each time with the new key.
            _stateMachine.Configure(RemoveBrandingPackSellingState.EnterKeyTyping)
                .PermitReentry(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, RemoveBrandingPackSellingState.EnterKeyAccept)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Accepting a key from here enters the shared EnterKeyAccept state, which has no
            // FromDiscount twin because both branches end in Completed.
            _stateMachine.Configure(RemoveBrandingPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, RemoveBrandingPackSellingState.EnterKeyAccept)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both exits end the run, either directly on close or after the success dialog.
            _stateMachine.Configure(RemoveBrandingPackSellingState.EnterKeyAccept)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.SuccessDialogShow, RemoveBrandingPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Separate from the purchase flow: closing returns straight to Initial, so OnCompleted
            // and the Completed event do not run.
            _stateMachine.Configure(RemoveBrandingPackSellingState.EnterKeyInstalled)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow), 
                OnEnterKeyInstalledShow);

            // Close and OK both lead to Completed, which raises Completed once.
            _stateMachine.Configure(RemoveBrandingPackSellingState.SuccessDialog)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.SuccessDialogOkClicked, RemoveBrandingPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // CompletedEventFired is the only exit, fired by OnCompleted itself, so the machine
            // does not stay in Completed after the Completed handlers have run.
            _stateMachine.Configure(RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.CompletedEventFired, RemoveBrandingPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Runs on every entry into Completed, which is reached from DiscountOffer,
        /// EnterKeyFromDiscount, EnterKeyTypingFromDiscount, EnterKeyAccept or SuccessDialog.
        /// </summary>
        private void OnCompleted()
        {
            _wrapper.Execute(() =>
            {
                // Completed takes no sender or arguments, unlike the EventHandler events above.
                Completed?.Invoke();

                // Resolving StateMachine deadlock
                Fire(RemoveBrandingPackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Records every fired trigger; it is emptied only while building an error message, so that
        /// message lists all triggers fired since the previous failure.
        /// </summary>
        private readonly ConcurrentStack<RemoveBrandingPackStateMachineTrigger> _triggersStack = new ConcurrentStack<RemoveBrandingPackStateMachineTrigger>(); 
                
        /// <summary>
        /// Any arguments reach the entry handlers as one object[]. A trigger without an OnEntryFrom
        /// handler ignores them, while a handler that reads index 0 throws if none are given or the
        /// type differs. Passing a lone null makes parameters itself null.
        /// </summary>
        public void Fire(RemoveBrandingPackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                // Pushed before firing so the trigger that fails is on top of the stack and
                // appears first in the message.
                _triggersStack.Push(trigger);
                // Fire<object> passes the whole parameters array as its single argument, which is
                // why every handler casts param to object[]. Example: Fire(PayClicked, info) gives
                // param = new object[] { info }.
                _stateMachine.Fire<object>(WrapTriggerWithParameters(trigger), parameters);
            }
            catch (System.InvalidOperationException e)
            {
                var errMessage = new StringBuilder();
                errMessage.AppendLine(e.Message);
                errMessage.AppendLine("Triggers stack:");
                
                RemoveBrandingPackStateMachineTrigger item;
                // TryPop returns the most recent trigger first, so the list reads from the failing
                // trigger backwards, and the loop leaves the stack empty.
                while (_triggersStack.TryPop(out item))
                {
                    errMessage.AppendLine(item.ToString());
                }
                // The original exception is kept as InnerException while the message gains the
                // trigger history.
                throw new System.InvalidOperationException(errMessage.ToString(), e);
            }
        }

        public event Action Completed;
        
        /// <summary>
        /// Builds a new wrapper on each call; Stateless binds OnEntryFrom handlers and Fire calls
        /// by the underlying trigger value, so separate instances still match.
        /// </summary>
        private StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger trigger)
        {
            return new StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
        }

        #region Stripe Dispatchers

        private void OnPayPalShoppingCartOpening(object param)
        {
            // Index 0 must hold the IOffer given to Fire with OfferPayPalButtonClicked; it is read
            // before Execute, so a bad cast surfaces on the firing thread.
            var offer = (IOffer)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                PayPalShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer));
            });
        }

        #endregion

        #region StateMachine Dispatchers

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

        private void OnEnterKeyTyping(object param)
        {
            // The key arrives as the first Fire argument and is captured before Execute, so the
            // event carries the value from this transition even if Execute defers the call.
            var key = (string)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnEnterKeyAccept(object param)
        {
            // Same unpacking as OnEnterKeyTyping; the accepted key is whatever string was passed
            // with EnterKeyAccept.
            var key = (string)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnEnterKeyInstalledShow(object param)
        {
            // Reads the installed key passed with EnterKeyInstalledShow from Initial.
            var key = (string)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnStripeShoppingCartOpening(object param)
        {
            // Needs an IOffer as first argument of OfferStripeButtonClicked, in both the Offer and
            // DiscountOffer branches.
            var offer = (IOffer)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                StripeShoppingCartOpening?.Invoke(this, new OfferAcceptedEventArgs(offer));
            });
        }

        private void OnStripeShoppingCartPayButtonClicked(object param)
        {
            // Needs the IPaymentInfo passed with PayClicked.
            var paymentInfo = (IPaymentInfo)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                StripeShoppingCartPayButtonClicked?.Invoke(this, new PayButtonClickedEventArgs(paymentInfo));
            });
        }

        private void OnStripeShoppingCartPaymentProcessSuccessful(object param)
        {
            // Needs the IPaymentInfo passed with PaymentProcessSuccessful; the other payment
            // outcomes carry no handler and may omit it.
            var paymentInfo = (IPaymentInfo)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                StripeShoppingCartPaymentProcessSuccessful?.Invoke(this, new SuccessfulPaymentEventArgs(paymentInfo));
            });
        }

        private void OnPayPalTabOpened(object param)
        {
            // Needs the IPaymentInfo passed with PayPalTabOpened from a Stripe cart state.
            var paymentInfo = (IPaymentInfo)(((object[])param)[0]);
            _wrapper.Execute(() =>
            {
                PayPalTabOpened?.Invoke(this, new PayPalOpenedEventArgs(paymentInfo));
            });
        }

        /// <summary>
        /// Runs as a plain entry action, so it fires on every entry into either
        /// OpenPayPalShoppingCart state regardless of the trigger.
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
