using System;
using Monetization.Payments;
using Monetization.Services.TextProviders;
using Monetization.ViewModels;

namespace Monetization.Services
{
    /// <summary>
    /// Builds a new discount offer view model for one discount offer on every call. The stub from
    /// GetStub builds view models that never show, for packs without a discount offer.
    /// </summary>
    public class DiscountOfferViewModelFactory : IDiscountOfferViewModelFactory
    {
        private readonly Func<IDiscountOfferViewModel> _createViewModel;

        public DiscountOfferViewModelFactory(IOffer offer, IDiscountOfferTextProvider discountOfferTextProvider, IPaymentsButtonTextProvider paymentsButtonTextProvider)
            : this(() => new DiscountOfferViewModel(offer, discountOfferTextProvider, paymentsButtonTextProvider))
        {
        }

        private DiscountOfferViewModelFactory(Func<IDiscountOfferViewModel> createViewModel)
        {
            _createViewModel = createViewModel;
        }

        public static IDiscountOfferViewModelFactory GetStub()
        {
            return new DiscountOfferViewModelFactory(() => new AlwaysInvisibleDiscountOfferViewModel());
        }

        public IDiscountOfferViewModel CreateDiscountOfferViewModel()
        {
            return _createViewModel();
        }
    }
}
