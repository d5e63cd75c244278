/*
 * Contract for the remove-branding pack sale state machine. Callers push
 * RemoveBrandingPackStateMachineTrigger values, with optional untyped arguments, through Fire and
 * observe CurrentState and the events. Offer acceptance, key changes, Stripe pay clicks,
 * successful payments and PayPal tab openings come with typed event arguments. Closing the Stripe
 * cart and showing the offer, discount offer, enter-key view or success dialog are plain
 * EventHandler events, and Completed is a bare Action.
 */
using System;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Stateless;

namespace Monetization.Packs.RemoveBranding
{
    public interface IRemoveBrandingPackStateMachine
    {
        void Fire(RemoveBrandingPackStateMachineTrigger trigger, params object[] param);

        event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;

        event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        event EventHandler OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;

        event EventHandler CloseStripeShoppingCart;

        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;

        event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;

        event Action Completed;

        RemoveBrandingPackSellingState CurrentState { get; }
    }
}
