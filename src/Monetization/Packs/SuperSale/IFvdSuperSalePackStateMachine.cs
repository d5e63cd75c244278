/*
 * Contract for the FVD super sale state machine. Fire takes an FvdSuperSalePackStateMachineTrigger
 * with untyped arguments, and CurrentState reports progress. Offer acceptance is announced through
 * UrlPayPalOpening or UrlFastspringOpening rather than a shopping cart event, and the machine has
 * no Stripe or PayPal tab events.
 */
using System;
using Common.DravotoDialogs;
using Monetization.ResultHandlers;
using Monetization.Services;

namespace Monetization.Packs.SuperSale
{
    public interface IFvdSuperSalePackStateMachine
    {
        void Fire(FvdSuperSalePackStateMachineTrigger trigger, params object[] param);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event Action Completed;

        FvdSuperSalePackSellingState CurrentState { get; }
    }
}
