/*
 * Presents the super-sale offer panel. Prices and the pack set come from the injected model,
 * button texts from the text provider, and the corner image from the culture passed in. The pay
 * buttons mark the panel busy and hand the offer to listeners through events. Hiding the panel is
 * what clears the busy flag again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Common.Commands;
using Monetization.Model;
using Monetization.Model.FVC;
using Monetization.Payments;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Resources;

namespace Monetization.ViewModels
{
    public class SuperSaleOfferViewModel : ViewModelBase, ISingleOfferViewModel
    {
        /// <summary>
        /// Languages that have their own corner image, matched against the two-letter ISO code of
        /// the given culture.
        /// </summary>
        private readonly List<string> _cornerLanguages = new List<string>() { "pt", "de", "es", "fr", "it", "ja", "ru" };
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly SuperSalePacksSetModel _superSalePackSetModel;
        private readonly CultureInfo _cultureInfo;
        private readonly IPackFormsTextProvider _packFormsTextProvider;
        private string _cornerImagePath;
        private bool _isVisible;
        private bool _isBusy;

        public SuperSaleOfferViewModel(
            IOffer offer,
            IOfferCurrencyProvider offerCurrencyProvider,
            IPackFormsTextProvider packFormsTextProvider,
            SuperSalePacksSetModel superSalePackSetModel,
            CultureInfo cultureInfo)
        {
            Offer = offer;
            _offerCurrencyProvider = offerCurrencyProvider;
            _packFormsTextProvider = packFormsTextProvider;
            _superSalePackSetModel = superSalePackSetModel;
            _cultureInfo = cultureInfo;

            PaymentButtonCountsVariant = PaymentButtonCountsVariants.OneButton;
            // Computed once from the constructor's culture, so a later culture change does not
            // update the image.
            CornerImagePath = LocalizedCornerImage();
        }

        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; }
        public SuperSalePacksSet PacksSet => _superSalePackSetModel.SuperSalePacksSet;

        public string CornerImagePath
        {
            get => _cornerImagePath;
            set
            {
                _cornerImagePath = value;
                OnPropertyChanged(nameof(CornerImagePath));
            }
        }

        /// <summary>
        /// Example: a German culture gives "de", producing /Resources/ic_cornerDE.png. A language
        /// not in the list, such as English, keeps /Resources/ic_corner.png.
        /// </summary>
        private string LocalizedCornerImage()
        {
            var languageIsoCode = _cultureInfo.TwoLetterISOLanguageName;
            var imagePath = "/Resources/ic_corner.png";
            if (_cornerLanguages.Contains(languageIsoCode))
            {
                imagePath = "/Resources/ic_corner" + languageIsoCode.ToUpper() + ".png";
            }

            return imagePath;
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;

                // Hiding resets IsBusy, which the pay commands set and nothing else in this class
                // clears.
                if (!_isVisible)
                {
                    IsBusy = false;
                }

                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// The currency sign is prepended directly to the model's price, with no separator and no
        /// number formatting applied here; DiscountPrice is built the same way.
        /// </summary>
        public string Price => $"{_offerCurrencyProvider.GetCurrency().ToCurrencySign()}{_superSalePackSetModel.Price}";

        public string DiscountPrice => $"{_offerCurrencyProvider.GetCurrency().ToCurrencySign()}{_superSalePackSetModel.DiscountPrice}";

        /// <summary>
        /// A new command object is created on every read of these properties.
        /// </summary>
        public ICommand PayPalCommand => new DelegateCommand(PayPalCommandExecute);
        public ICommand PayWithCardCommand => new DelegateCommand(PayWithCardCommandExecute);
        public ICommand AlreadyHaveKeyCommand => new DelegateCommand(AlreadyHaveKeyCommandExecute);

        public event Action<IOffer> OnPayPalButtonClicked;
        public event Action<IOffer> OnPayWithCardButtonClicked;
        public event Action OnAlreadyHaveKeyButtonClicked;

        public IOffer Offer { get; }
        public string PayPalButtonText => _packFormsTextProvider.PayPalButtonText;
        public string PayWithCardButtonText => _packFormsTextProvider.PayWithCardButtonText;

        private void PayPalCommandExecute()
        {
            // Busy is set before the event is raised, so it is already true when listeners run.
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
