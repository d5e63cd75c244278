/*
 * Contract for the gold-pack flow. Fire takes a GoldPackStateMachineTrigger and payload,
 * CurrentState reports a GoldPackSellingState, and events announce each step. Compared with the
 * Stripe exit-offer contract, it adds DiscountOfferShow and ReferalUrlOpening. It names the PayPal
 * event PayPalShoppingCartOpening and has no OfferDeclined.
 */
using System;
using Monetization.Packs.Gold;
using Monetization.Packs.Downloader;

namespace Monetization.Packs.Gold
{
    public interface IGoldPackStateMachine
    {
        void Fire(GoldPackStateMachineTrigger trigger, params object[] param);

        #region Events
        event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        event EventHandler OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        /// <summary>
        /// Uses the same argument type as the key-entry events.
        /// </summary>
        event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;
        event EventHandler<SuccessfulPaymentEventArgs> StripeShoppingCartPaymentProcessSuccessful;
        event EventHandler<PayButtonClickedEventArgs> StripeShoppingCartPayButtonClicked;
        event EventHandler<PayPalOpenedEventArgs> PayPalTabOpened;
        event EventHandler CloseStripeShoppingCart;
        event Action Completed;

        #endregion

        GoldPackSellingState CurrentState { get; }
    }
}
