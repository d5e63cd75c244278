/*
 * Contract implemented by StripeExitOfferSaleStateMachine for an exit offer sold through a Stripe
 * shopping cart or PayPal. Fire takes a StripeExitOfferStateMachineTrigger plus payload arguments,
 * and CurrentState reports the flow's position. The events announce each step to the view,
 * carrying the offer, the typed key or the payment info. CloseStripeShoppingCart asks the view to
 * dismiss the cart, and Completed and OfferDeclined mark the ends of the flow.
 */
using System;
using Monetization.Packs.ExitOfferWithStripe;
using Monetization.Packs.StripeExitOfferWithStripe;

namespace Monetization.Packs.ExitOfferWithStripe
{
    public interface IStripeExitOfferSaleStateMachine
    {
        void Fire(StripeExitOfferStateMachineTrigger trigger, params object[] param);
        StripeExitOfferSellingState CurrentState { get; }

        #region Events

        event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        event Action Completed;
        event Action OfferDeclined;
        event EventHandler CloseStripeShoppingCart;

        #endregion
    }
}
