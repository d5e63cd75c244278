/*
 * Presents the trial exit offer with a single accept path. PayWithCardCommand marks the view busy
 * and raises OnPayWithCardButtonClicked with the offer, while PayPalCommand is null. The key
 * command raises OnAlreadyHaveKeyButtonClicked, and hiding the view resets busy. The view reads
 * its texts through TextProvider.
 */
using System;
using System.Windows.Input;
using Common.Commands;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services.TextProviders.TrialExitOffer;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.ViewModels
{
    [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
    public class TrialExitOfferViewModel : ViewModelBase, ISingleOfferViewModel
    {
        private bool _isVisible;
        private bool _isBusy;

        /// <summary>
        /// Never reassigned, so the variant stays TwoButtons.
        /// </summary>
        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

        public event Action<IOffer> OnPayPalButtonClicked;
        public event Action<IOffer> OnPayWithCardButtonClicked;
        public event Action OnAlreadyHaveKeyButtonClicked;
        public string PayPalButtonText { get; }
        public string PayWithCardButtonText { get; }

        public TrialExitOfferViewModel(
            IOffer offer,
            ITrialExitOfferTextProvider exitOfferTextProvider)
        {
            TextProvider = exitOfferTextProvider;

            Offer = offer;
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;

                // Busy is cleared before IsVisible's own notification, so a hidden offer is not
                // left busy.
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
        /// Returns null, so a control bound to it gets no command.
        /// </summary>
        public ICommand PayPalCommand => null;
        public ICommand PayWithCardCommand => new DelegateCommand(AcceptOfferExecute);
        public ICommand AlreadyHaveKeyCommand => new DelegateCommand(AlreadyHaveKeyCommandExecute);
        public IOffer Offer { get; }

        public ITrialExitOfferTextProvider TextProvider { get; }
        
        private void AcceptOfferExecute()
        {
            // Set before the event is raised so handlers see the busy state.
            IsBusy = true;

            OnPayWithCardButtonClicked?.Invoke(Offer);
        }

        private void AlreadyHaveKeyCommandExecute()
        {
            OnAlreadyHaveKeyButtonClicked?.Invoke();
        }
    }
}
