/*
 * Contract for the exit-offer flow. Callers fire ExitOfferStateMachineTrigger values with optional
 * payload arguments and read CurrentState. They subscribe to events announcing each screen or
 * step, carrying the offer or the typed key. Completed and OfferDeclined mark the two ends of the
 * flow.
 */
using System;

namespace Monetization.Packs.Downloader
{
    public interface IExitOfferSaleStateMachine
    {
        void Fire(ExitOfferStateMachineTrigger trigger, params object[] param);
        ExitOfferSellingState CurrentState { get; }

        #region Events

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event Action Completed;
        event Action OfferDeclined;

        #endregion
    }
}
