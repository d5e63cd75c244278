/*
 * Exposes a video duration constraint popup's read-only text provider and two commands:
 * GetPackCommand raises AcceptOfferPressed and CloseCommand raises ClosePressed.
 */
using System;
using Common.Commands;
using Monetization.Services.TextProviders;
using IViewModelBase = Common.ViewModels.IViewModelBase;

namespace Monetization.ViewModels
{
    public class VideoDurationConstraintPopupViewModel : ViewModelBase, IBarrierViewModel
    {
        public event Action AcceptOfferPressed;

        public event Action ClosePressed;

        public IVideoDurationConstraintTextProvider TextProvider { get; }

        public VideoDurationConstraintPopupViewModel(IVideoDurationConstraintTextProvider textProvider)
        {
            TextProvider = textProvider;
        }

        /// <summary>
        /// A fresh command is built on each read, so the commands hold no state between reads.
        /// </summary>
        public System.Windows.Input.ICommand GetPackCommand =>
            new DelegateCommand(() => AcceptOfferPressed?.Invoke());

        public System.Windows.Input.ICommand CloseCommand => new DelegateCommand(() => ClosePressed?.Invoke());
    }
}
