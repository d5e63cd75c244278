/*
 * Contract for the FVC super sale state machine. Fire takes an FvcSuperSalePackStateMachineTrigger
 * with untyped arguments, and CurrentState reports an FvcSuperSalePackSellingState. The events
 * report offer acceptance for Stripe or PayPal, key entry, referral URL opening, Stripe pay clicks
 * and payments, PayPal tab opening, cart closing and completion. It declares no DiscountOfferShow
 * event, in line with the absence of discount states in its state enum.
 */
using System;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Stateless;

namespace Monetization.Packs.SuperSale
{
    public interface IFvcSuperSalePackStateMachine
    {
        void Fire(FvcSuperSalePackStateMachineTrigger trigger, params object[] param);

        event EventHandler<OfferAcceptedEventArgs> StripeShoppingCartOpening;
        event EventHandler<OfferAcceptedEventArgs> PayPalShoppingCartOpening;
        event EventHandler OfferShow;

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

        FvcSuperSalePackSellingState CurrentState { get; }
    }
}
