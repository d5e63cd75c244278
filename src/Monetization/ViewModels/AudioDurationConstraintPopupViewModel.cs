/*
 * Exposes an audio duration constraint popup's text provider and two commands that only raise
 * events: GetPackCommand raises AcceptOfferPressed and CloseCommand raises ClosePressed. Each
 * property read builds a fresh DelegateCommand, so the commands share no state.
 */
using System;
using Common.Commands;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    public class AudioDurationConstraintPopupViewModel : ViewModelBase, IBarrierViewModel
    {
        public event Action AcceptOfferPressed;
        public event Action ClosePressed;

        public IAudioDurationConstraintTextProvider TextProvider { get; set; }

        public AudioDurationConstraintPopupViewModel(IAudioDurationConstraintTextProvider textProvider)
        {
            TextProvider = textProvider;
        }

        public System.Windows.Input.ICommand GetPackCommand => new DelegateCommand(() => AcceptOfferPressed?.Invoke());

        public System.Windows.Input.ICommand CloseCommand => new DelegateCommand(() => ClosePressed?.Invoke());
    }
}
