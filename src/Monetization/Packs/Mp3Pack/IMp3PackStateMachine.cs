/*
 * Contract for the MP3 pack sale state machine. A caller drives it by passing
 * Mp3PackStateMachineTrigger values to Fire, and follows it through CurrentState and the events.
 * Events carry typed arguments where a step has data, such as an accepted offer, a changed key, a
 * payment or an opened PayPal tab. Completed is a bare Action, so its handlers get no sender.
 */
using System;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Stateless;

namespace Monetization.Packs.Mp3Pack
{
    public interface IMp3PackStateMachine
    {
        /// <summary>
        /// Arguments travel as an untyped params array, so the caller of each trigger and the
        /// implementation must agree on their count, order and types.
        /// </summary>
        void Fire(Mp3PackStateMachineTrigger trigger, params object[] param);
        event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        event EventHandler OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;
        event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;

        event EventHandler CloseStripeShoppingCart;

        event Action Completed;

        Mp3PackSellingState CurrentState { get; }
    }
}
