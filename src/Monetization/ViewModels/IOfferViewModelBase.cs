/*
 * Shared base for offer view models. PayPal and card clicks are reported with the chosen IOffer,
 * and already-have-key clicks are reported without one. The view binds the three commands, the
 * button texts, the button-count variant and the settable IsBusy.
 */
using System;
using System.Windows.Input;
using Monetization.Payments;
using Monetization.Model;

namespace Monetization.ViewModels
{
    public interface IOfferViewModelBase : IViewModelWithVisibility
    {
        event Action<IOffer> OnPayPalButtonClicked;

        event Action<IOffer> OnPayWithCardButtonClicked;

        event Action OnAlreadyHaveKeyButtonClicked;

        bool IsBusy { get; set; }

        PaymentButtonCountsVariants PaymentButtonCountsVariant { get; }

        string PayPalButtonText { get; }

        string PayWithCardButtonText { get; }

        ICommand PayPalCommand { get; }

        ICommand PayWithCardCommand { get; }

        ICommand AlreadyHaveKeyCommand { get; }
    }
}
