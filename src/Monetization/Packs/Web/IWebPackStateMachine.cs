/*
 * Contract for the web pack sale state machine. Callers pass WebPackStateMachineTrigger values to
 * Fire, plus any untyped arguments a trigger needs, and read CurrentState or subscribe to events.
 * Cart opening uses OfferAcceptedEventArgs, and key typing, acceptance and install use
 * KeyChangedEventArgs. Stripe pay clicks and successes use payment event arguments, and the PayPal
 * tab uses PayPalOpenedEventArgs.
 */
using System;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Stateless;

namespace Monetization.Packs.Web
{
    public interface IWebPackStateMachine
    {
        void Fire(WebPackStateMachineTrigger trigger, params object[] param);

        event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        event EventHandler OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;

        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;

        event EventHandler CloseStripeShoppingCart;

        event Action Completed;

        WebPackSellingState CurrentState { get; }
    }
}
