/*
 * Contract for the super speed pack sale state machine, driven through Fire with a
 * SuperSpeedPackStateMachineTrigger and untyped arguments, and observed through CurrentState and
 * its events. It has the same event set as the web and subtitles machines, declared in a different
 * order. Completed is a bare Action, while the rest are EventHandler events.
 */
using System;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Stateless;

namespace Monetization.Packs.SuperSpeed
{
    public interface ISuperSpeedPackStateMachine
    {
        void Fire(SuperSpeedPackStateMachineTrigger trigger, params object[] param);

        event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        event EventHandler OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;

        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;

        event EventHandler CloseStripeShoppingCart;

        event Action Completed;

        SuperSpeedPackSellingState CurrentState { get; }
    }
}
