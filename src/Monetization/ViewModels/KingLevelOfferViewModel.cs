/*
 * Presents a King level pack offer whose header, subheader parts, feature list and button captions
 * are copied from the text provider once in the constructor. The PayPal and card commands mark the
 * view busy and raise their event with the offer. The key command raises
 * OnAlreadyHaveKeyButtonClicked. Hiding the view resets busy, and the setters notify on every
 * write, even for an unchanged value.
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
    public class KingLevelOfferViewModel : ViewModelBase, ISingleOfferViewModel
    {
        private bool _isVisible;
        private bool _isBusy;

        /// <summary>
        /// Not reassigned anywhere here, so this offer always shows two payment buttons.
        /// </summary>
        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

        public event Action<IOffer> OnPayPalButtonClicked;
        public event Action<IOffer> OnPayWithCardButtonClicked;
        public event Action OnAlreadyHaveKeyButtonClicked;
        public string PayPalButtonText { get; }
        public string PayWithCardButtonText { get; }

        public string KingPackHeader { get; }

        public string KingPackSubheaderPart1 { get; }

        public string KingPackSubheaderPart2 { get; }

        public string KingPackSubheaderPart3 { get; }

        /// <summary>
        /// Holds the list object the provider returned at construction, not a copy, so later
        /// changes to that list show up here.
        /// </summary>
        public List<string> KingPackFeatures { get; }

        public KingLevelOfferViewModel(
            IOffer offer,
            IKingLevelFormTextProvider packFormsTextProvider)
        {
            Offer = offer;

            PayPalButtonText = packFormsTextProvider.PayPalButtonText;
            PayWithCardButtonText = packFormsTextProvider.PayWithCardButtonText;
            KingPackHeader = packFormsTextProvider.KingPackHeader;
            KingPackSubheaderPart1 = packFormsTextProvider.KingPackSubheaderPart1;
            KingPackSubheaderPart2 = packFormsTextProvider.KingPackSubheaderPart2;
            KingPackSubheaderPart3 = packFormsTextProvider.KingPackSubheaderPart3;
            KingPackFeatures = packFormsTextProvider.KingPackFeatures;
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;

                // Busy is reset before IsVisible's own notification, so the busy change is
                // announced first.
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

        public ICommand PayPalCommand => new DelegateCommand(PayPalCommandExecute);
        public ICommand PayWithCardCommand => new DelegateCommand(PayWithCardCommandExecute);
        public ICommand AlreadyHaveKeyCommand => new DelegateCommand(AlreadyHaveKeyCommandExecute);
        public IOffer Offer { get; }

        private void PayPalCommandExecute()
        {
            // Set before the event is raised so handlers see the busy state. Only hiding the view
            // or an outside write clears it.
            IsBusy = true;

            OnPayPalButtonClicked?.Invoke(Offer);
        }

        private void PayWithCardCommandExecute()
        {
            IsBusy = true;

            OnPayWithCardButtonClicked?.Invoke(Offer);
        }

        private void AlreadyHaveKeyCommandExecute()
        {
            OnAlreadyHaveKeyButtonClicked?.Invoke();
        }
    }
}
