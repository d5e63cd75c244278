/*
 * Contract for the infinite-pack flow. Fire takes an InfinitePackStateMachineTrigger and payload,
 * and events announce the offer, barrier, key entry, URL openings, success and completion. Unlike
 * the other pack state-machine contracts here, it exposes no CurrentState.
 */
using System;
using Monetization.Packs.Downloader;

namespace Monetization.Packs
{
    public interface IInfinitePackStateMachine
    {
        void Fire(InfinitePackStateMachineTrigger trigger, params object[] param);

        #region Events

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler BarrierShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event Action Completed;

        #endregion
    }
}
