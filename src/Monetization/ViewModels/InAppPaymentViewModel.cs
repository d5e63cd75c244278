/*
 * Forwards the in-app payment window's lifecycle and payment-system choice to InAppPaymentModel
 * through commands, and exposes the title and target address to the view. When opening completes,
 * it tells the model, hides the loading animation and moves ScrollPosition to (0, 100).
 */
using System;
using System.Windows.Input;
using Common.Commands;
using Monetization.Model;
using Monetization.Services.TextProviders.InApp;

namespace Monetization.ViewModels
{
    public class InAppPaymentViewModel : ViewModelBase, IInAppPaymentViewModel
    {
        private readonly InAppPaymentModel _inAppPaymentModel;
        private System.Windows.Point _scrollPosition;
        private bool _isAnimationVisible = true;

        public InAppPaymentViewModel(IInAppPaymentTextProvider textProvider, InAppPaymentModel inAppPaymentModel)
        {
            _inAppPaymentModel = inAppPaymentModel;
            Title = textProvider.Title;
        }

        public ICommand InAppOpeningCompletedCommand => new DelegateCommand(InAppOpeningCompleted);
        /// <summary>
        /// The method groups bind to the model instance stored in the constructor, and each read
        /// creates a new command.
        /// </summary>
        public ICommand OpeningInterruptedCommand => new DelegateCommand(_inAppPaymentModel.InterruptOpeningInApp);
        public ICommand InAppOpeningStartedCommand => new DelegateCommand(_inAppPaymentModel.StartOpeningInApp);

        public ICommand PaymentSystemSelectedCommand => new DelegateCommand<string>((paymentSystem) =>
        {
            _inAppPaymentModel.SelectPaymentSystem(paymentSystem);
        });

        public ICommand InAppWindowClosedCommand => new DelegateCommand(_inAppPaymentModel.InAppClosed);

        public string Title { get; }
        /// <summary>
        /// Built on every read. The Uri constructor throws if TargetLink is null or is not a valid
        /// absolute URI.
        /// </summary>
        public Uri TargetUrl => new Uri(_inAppPaymentModel.TargetLink);

        public bool IsAnimationVisible
        {
            get => _isAnimationVisible;
            set
            {
                _isAnimationVisible = value;
                OnPropertyChanged();
            }
        }

        public System.Windows.Point ScrollPosition
        {
            get => _scrollPosition;
            set
            {
                _scrollPosition = value;
                OnPropertyChanged();
            }
        }

        private void InAppOpeningCompleted()
        {
            _inAppPaymentModel.LoadCompleted();
            IsAnimationVisible = false;
            ScrollPosition = new System.Windows.Point(0, 100);
        }
    }
}
