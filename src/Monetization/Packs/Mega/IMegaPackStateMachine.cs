/*
 * Contract for the mega-pack flow, which sells through a Stripe shopping cart or PayPal. Fire
 * takes a MegaPackStateMachineTrigger and payload, and CurrentState reports a
 * MegaPackSellingState. Its events match the gold-pack contract without DiscountOfferShow and
 * ReferalUrlOpening. They cover cart opening, pay clicks and payment success, the PayPal tab, key
 * entry, the success dialog and Completed.
 */
using System;
using Monetization.Packs.Gold;
using Monetization.Packs.Downloader;

namespace Monetization.Packs.Mega
{
    public interface IMegaPackStateMachine
    {
        void Fire(MegaPackStateMachineTrigger trigger, params object[] param);

        #region Events
        event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        event EventHandler OfferShow;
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

        #endregion

        MegaPackSellingState CurrentState { get; }
    }
}
