/*
 * Presents one offer on the exit form and reports clicks through events. The two payment buttons
 * pass the offer, while the already-have-key and close buttons pass nothing. A payment click
 * raises IsBusy, and it goes down again only when the form is hidden or a caller sets it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common.Commands;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services.TextProviders.KingLevel;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Single-offer exit form. Its texts are read once from the text provider at construction, and
    /// it has a close button of its own.
    /// </summary>
    public class ExitOfferViewModel : ViewModelBase, ISingleOfferViewModel
    {
        private bool _isVisible;
        private bool _isBusy;

        public ExitOfferViewModel(IOffer offer, IExitOfferTextProvider textProvider)
        {
            Offer = offer;

            PurchaseHeader = textProvider.PurchaseHeader;
            OfferHeader = textProvider.OfferHeader;
            OfferSubheaderPart1 = textProvider.OfferSubheaderPart1;
            OfferSubheaderPart2 = textProvider.OfferSubheaderPart2;
            OfferSubheaderPart3 = textProvider.OfferSubheaderPart3;
            OfferFeatures = textProvider.OfferFeatures;
            OfferFooterHeader = textProvider.OfferFooterHeader;
            PayPalButtonText = textProvider.PayPalButtonText;
            PayWithCardButtonText = textProvider.PayWithCardButtonText;
        }

        public event Action<IOffer> OnPayPalButtonClicked;
        public event Action<IOffer> OnPayWithCardButtonClicked;
        public event Action OnAlreadyHaveKeyButtonClicked;
        /// <summary>
        /// Close only raises OnCloseButtonClicked and does not hide the form, so IsVisible stays as
        /// it is.
        /// </summary>
        public event Action OnCloseButtonClicked;

        /// <summary>
        /// Always TwoButtons, which matches the form's PayPal and card commands.
        /// </summary>
        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

        public IOffer Offer { get; }

        public string PurchaseHeader { get; }
        public string OfferHeader { get; }
        public string OfferSubheaderPart1 { get; }
        public string OfferSubheaderPart2 { get; }
        public string OfferSubheaderPart3 { get; }
        /// <summary>
        /// The list instance from the provider is kept as is, not copied.
        /// </summary>
        public List<string> OfferFeatures { get; }
        public string OfferFooterHeader { get; }
        public string PayPalButtonText { get; }
        public string PayWithCardButtonText { get; }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                // Hiding the form clears IsBusy before IsVisible is notified.
                _isVisible = value;

                // Only hiding touches IsBusy, and showing the form leaves it as it was.
                if (_isVisible == false)
                {
                    IsBusy = false;
                }

                OnPropertyChanged();
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each read of these properties builds a new DelegateCommand.
        /// </summary>
        public ICommand PayPalCommand => new DelegateCommand(PayPalCommandExecute);
        public ICommand PayWithCardCommand => new DelegateCommand(PayWithCardCommandExecute);
        public ICommand AlreadyHaveKeyCommand => new DelegateCommand(() => OnAlreadyHaveKeyButtonClicked?.Invoke());
        public ICommand CloseCommand => new DelegateCommand(() => OnCloseButtonClicked?.Invoke());

        private void PayPalCommandExecute()
        {
            // Busy is set before the payment event; hiding the form clears it.
            IsBusy = true;

            OnPayPalButtonClicked?.Invoke(Offer);
        }

        private void PayWithCardCommandExecute()
        {
            // Same order as the PayPal path: busy first, then the event. With no subscriber the
            // form stays busy until it is hidden.
            IsBusy = true;

            OnPayWithCardButtonClicked?.Invoke(Offer);
        }
    }
}
