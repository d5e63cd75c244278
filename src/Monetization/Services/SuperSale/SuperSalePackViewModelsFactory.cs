/*
 * Builds the view models for the super-sale pack screen from the texts, offer, currency provider,
 * pack set model, culture and referral flag passed to the constructor. Each Create call returns a
 * new instance. The super-sale UI services call CreateEnterKeyViewModel once during initialization
 * and again on each ShowEnterKeyInstalled call.
 */
using System.Globalization;
using Monetization.Model.FVC;
using Monetization.Payments;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    public class SuperSalePackViewModelsFactory : ISuperSalePackViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IPackFormsTextProvider _packFormsTextProvider;
        private readonly bool _isReferralSystemEnabled;
        private readonly IOffer _offer;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly SuperSalePacksSetModel _superSalePackSetModel;
        private readonly CultureInfo _cultureInfo;

        public SuperSalePackViewModelsFactory(IKeyValidationTextProvider keyValidationTextProvider, IPackFormsTextProvider packFormsTextProvider, IOffer offer,
            IOfferCurrencyProvider offerCurrencyProvider, SuperSalePacksSetModel superSalePackSetModel, CultureInfo cultureInfo, bool isReferralSystemEnabled)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _packFormsTextProvider = packFormsTextProvider;
            _offer = offer;
            _offerCurrencyProvider = offerCurrencyProvider;
            _superSalePackSetModel = superSalePackSetModel;
            _cultureInfo = cultureInfo;
            _isReferralSystemEnabled = isReferralSystemEnabled;
        }

        public ISuperSalePackStateViewModel CreatePackContainerViewModel()
        {
            return new SuperSalePackStateViewModel(_packFormsTextProvider);
        }

        public IEnterKeyViewModel CreateEnterKeyViewModel()
        {
           // Unlike the exit-offer factory, this passes a third argument, false, to the
           // EnterKeyViewModel constructor.
           return new EnterKeyViewModel(_keyValidationTextProvider, _isReferralSystemEnabled, false);
        }

        public ISingleOfferViewModel CreateOfferViewModel()
        {
            // Every offer view model created here gets the same offer, currency provider, pack set
            // model and culture objects.
            return new SuperSaleOfferViewModel(_offer, _offerCurrencyProvider, _packFormsTextProvider, _superSalePackSetModel, _cultureInfo);
        }
    }
}
