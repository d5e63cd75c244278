/*
 * Holds the waiting time shown in a tray offer popup and turns its close and speed-up commands
 * into the OfferClosed and SpeedUp events. It raises PropertyChanged itself and does not derive
 * from ViewModelBase.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common.Annotations;
using Common.Commands;

namespace Monetization.ViewModels
{
    public class TrayOfferPopupViewModel : ITrayOfferPopupViewModel
    {
        public event Action OfferClosed;
        public event Action SpeedUp;
        public event PropertyChangedEventHandler PropertyChanged;

        private TimeSpan _waitingTime;

        public TrayOfferPopupViewModel()
        {
            // Starts at 25 minutes 17 seconds. The notification raised here has no subscribers
            // yet, so nothing receives it.
            WaitingTime = new TimeSpan(0, 25, 17);
        }

	    public ICommand CloseCommand => new DelegateCommand(CloseCommandExecute);
	    public ICommand SpeedUpCommand => new DelegateCommand(SpeedUpCommandExecute);

        public TimeSpan WaitingTime
        {
            get => _waitingTime;
            set
            {
                _waitingTime = value;
                OnPropertyChanged();
            }
        }

        private void SpeedUpCommandExecute()
        {
            SpeedUp?.Invoke();
        }

        private void CloseCommandExecute()
        {
            OfferClosed?.Invoke();
        }        

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
