/*
 * Observable tray popup model with a settable waiting time, reporting offer-closed and speed-up
 * actions.
 */
using System;
using System.ComponentModel;

namespace Monetization.ViewModels
{
    public interface ITrayOfferPopupViewModel : INotifyPropertyChanged
    {
        TimeSpan WaitingTime { get; set; }

        event Action OfferClosed;

        event Action SpeedUp;
    }
}
