/*
 * Presents a discount offer with PayPal and card buttons, or with a single buy button for certain
 * pack types, chosen once in the constructor. The pay commands mark the view busy and raise the
 * matching event with the offer. Hiding the view clears busy, so a hidden offer reopens ready for
 * input. Setters return early on an unchanged value, so bindings are notified only on real
 * changes.
 */
using System;
using System.Windows.Input;
using Common.Commands;
using Monetization.Payments;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    public class DiscountOfferViewModel : ViewModelBase, IDiscountOfferViewModel
    {
        private TimeSpan _countdownTime;
        private bool _isVisible;
        private bool _isBusy;

        public Model.PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = Model.PaymentButtonCountsVariants.TwoButtons;

        public event Action<IOffer> OnPayPalButtonClicked;

        public event Action<IOffer> OnPayWithCardButtonClicked;
        public event Action OnAlreadyHaveKeyButtonClicked;
        public string PayPalButtonText { get; }
        public string PayWithCardButtonText { get; }

        public DiscountOfferViewModel(
            IOffer offer,
            IDiscountOfferTextProvider discountOfferTextProvider,
            IPaymentsButtonTextProvider paymentsButtonTextProvider)
        {
            Offer = offer;
            
            TextProvider = discountOfferTextProvider;
            PayPalButtonText = paymentsButtonTextProvider.PayPalButtonText;
            PayWithCardButtonText = paymentsButtonTextProvider.PayWithCardButtonText;
            // Decided once here. The get-only property can be reassigned only in a constructor, so
            // the variant is fixed for the life of the instance.
            if (IsNeedToShowSingleBuyButton(Offer.Pack))
            {
                PaymentButtonCountsVariant = Model.PaymentButtonCountsVariants.OneButton;
            }
        }

        public IDiscountOfferTextProvider TextProvider { get; }

        public TimeSpan CountdownTime
        {
            get => _countdownTime;
            set
            {
                if (_countdownTime == value)
                    return;

                _countdownTime = value;

                OnPropertyChanged();
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value)
                {
                    return;
                }

                _isVisible = value;

                // Runs before this property's own notification, so a busy change caused by hiding
                // is announced ahead of IsVisible.
                OnVisibilityChanged();

                OnPropertyChanged();
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each read builds a new DelegateCommand over the same handler.
        /// </summary>
        public ICommand PayPalCommand => new DelegateCommand(PayPalCommandExecute);
        public ICommand PayWithCardCommand => new DelegateCommand(PayWithCardCommandExecute);
        public ICommand AlreadyHaveKeyCommand => new DelegateCommand(AlreadyHaveKeyCommandExecute);
        public IOffer Offer { get; }

        private void PayPalCommandExecute()
        {
            // Busy is set before the event is raised, so handlers already see it. Only hiding the
            // view or an outside write clears it.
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

        private void OnVisibilityChanged()
        {
            if (IsVisible == false)
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// A null pack means two buttons. E.g. Monthly or any trial variant listed below returns
        /// true and the constructor switches to OneButton; an unlisted pack keeps TwoButtons.
        /// </summary>
        private bool IsNeedToShowSingleBuyButton(PackType? packType)
        {
            if (!packType.HasValue)
            {
                return false;
            }

            switch (packType)
            {
                case PackType.Trial:
                case PackType.Monthly:
                case PackType.Platinum:
                case PackType.TrialPlatinum:
                case PackType.TrialExit:
                case PackType.TrialPlatinumExit:
                    return true;
            }

            return false;
        }
    }
}
