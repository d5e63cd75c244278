/*
 * Implements the discount offer view model as one that is never shown. IsVisible and IsBusy always
 * read false and ignore writes, and the variant is fixed at two buttons. Every other member keeps
 * its default, so the commands, offer, text provider and captions are null and the countdown is
 * zero. The events are never raised.
 */
using System;
using System.Windows.Input;
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public class AlwaysInvisibleDiscountOfferViewModel : ViewModelBase, IDiscountOfferViewModel
    {
        public event Action<IOffer> OnPayPalButtonClicked;

        public event Action<IOffer> OnPayWithCardButtonClicked;

        public event Action OnAlreadyHaveKeyButtonClicked;

        public bool IsVisible { get => false; set { } }
        public bool IsBusy { get => false; set { } }
        public ICommand PayPalCommand { get; }
        public ICommand PayWithCardCommand { get; }
        public ICommand AlreadyHaveKeyCommand { get; }
        public IOffer Offer { get; }
        public Services.TextProviders.IDiscountOfferTextProvider TextProvider { get; }
        public Model.PaymentButtonCountsVariants PaymentButtonCountsVariant => Model.PaymentButtonCountsVariants.TwoButtons;
        public TimeSpan CountdownTime { get; }
        public string PayPalButtonText { get; }
        public string PayWithCardButtonText { get; }

    }
}
