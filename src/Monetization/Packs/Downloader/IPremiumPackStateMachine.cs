/*
 * Contract for the premium-pack selling flow. Fire advances it with a
 * PremiumPackStateMachineTrigger plus optional payload, and CurrentState exposes its position. The
 * events tell the view which step to show: barrier, gift, offer, discount offer, key entry or
 * success dialog, or that a payment URL is opening. Unlike the exit-offer contract it has no
 * OfferDeclined event.
 */
using System;

namespace Monetization.Packs.Downloader
{
    public interface IPremiumPackStateMachine
    {
        void Fire(PremiumPackStateMachineTrigger trigger, params object[] param);

        #region Events

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler BarrierShow;
        event EventHandler GiftShow;
        event EventHandler<OfferShownEventArgs> OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event Action Completed;

        #endregion

        PremiumPackSellingState CurrentState { get; }
    }
}
