/*
 * Contract for the mega-pack-everywhere flow. Fire takes a MegaPackEverywhereStateMachineTrigger
 * and payload, and CurrentState reports the position. Its events match the premium-pack contract
 * without the barrier and gift events, except that OfferShow carries no arguments.
 */
using System;

namespace Monetization.Packs.Mega
{
    public interface IMegaPackEverywhereStateMachine
    {
        void Fire(MegaPackEverywhereStateMachineTrigger trigger, params object[] param);

        #region Events

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event Action Completed;

        #endregion

        MegaPackEverywhereSellingState CurrentState { get; }
    }
}
