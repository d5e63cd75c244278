/*
 * Exposes a gift popup's text provider and a continue command. Each read of ContinueCommand builds
 * a new DelegateCommand that only raises ContinuePressed.
 */
using System;
using Common.Commands;
using Common.ViewModels;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    public class UnlimitedDownloadsGiftPopupViewModel : ViewModelBase, IGiftViewModel
    {
        public event Action ContinuePressed;

        public IGiftTextProvider TextProvider { get; set; }

        public UnlimitedDownloadsGiftPopupViewModel(IGiftTextProvider textProvider)
        {
            TextProvider = textProvider;
        }
        public System.Windows.Input.ICommand ContinueCommand => new DelegateCommand(() => ContinuePressed?.Invoke());
    }
}
