/*
 * Builds the pack-sale view models from providers and settings captured at construction. Each
 * Create call returns a new instance. The container and offer view models receive the same forms
 * text provider, while the enter-key view model gets the key validation texts and the referral
 * flag. The discount offer view model is delegated to a separate factory, which may be absent.
 */
using System.Collections.Generic;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;
using Common.Services;

namespace Monetization.Services
{
    public class PackViewModelsFactory : IPackViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IPackFormsTextProvider _packFormsTextProvider;
        private readonly IPackFeaturesTextProvider _packFeaturesTextProvider;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IDiscountOfferViewModelFactory _discountOfferViewModelFactory;
        /// <summary>
        /// The same enumerable is handed to every OfferViewModel; this class does not copy or
        /// enumerate it.
        /// </summary>
        private readonly IEnumerable<IOffer> _offers;
        /// <summary>
        /// Passed to each EnterKeyViewModel created by CreateEnterKeyViewModel.
        /// </summary>
        private readonly bool _isReferralSystemEnabled;
        private readonly ICountdown _countdown;

        /// <summary>
        /// countdown is optional and is passed to OfferViewModel as given, including null. No view
        /// model reads isRemoveLogoAndSpeedUpExperimentUsed.
        /// </summary>
        public PackViewModelsFactory(IKeyValidationTextProvider keyValidationTextProvider, IPackFormsTextProvider packFormsTextProvider, IPackFeaturesTextProvider packFeaturesTextProvider, IOfferDesignProvider offerDesignProvider, IDiscountOfferViewModelFactory discountOfferViewModelFactory, IEnumerable<IOffer> offers, bool isReferralSystemEnabled = false, ICountdown countdown = null, bool isRemoveLogoAndSpeedUpExperimentUsed = false)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _packFormsTextProvider = packFormsTextProvider;
            _packFeaturesTextProvider = packFeaturesTextProvider;
            _offerDesignProvider = offerDesignProvider;
            _discountOfferViewModelFactory = discountOfferViewModelFactory;
            _offers = offers;
            _isReferralSystemEnabled = isReferralSystemEnabled;
            _countdown = countdown;
        }

        public IPackStateViewModel CreatePackContainerViewModel()
        {
            return new PackStateViewModel(_packFormsTextProvider, _offerDesignProvider);
        }

        public IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            // Returns a new instance on every call. PackSaleUiService depends on this when
            // ShowEnterKeyInstalled replaces the enter-key page.
            return new EnterKeyViewModel(_keyValidationTextProvider, _isReferralSystemEnabled);
        }

        public IOfferViewModel CreateOfferViewModel()
        {
            return new OfferViewModel(_offers, _packFormsTextProvider, _packFeaturesTextProvider, _countdown);
        }

        public IDiscountOfferViewModel CreateDiscountOfferViewModel()
        {
            // Returns null instead of throwing when no discount offer factory was supplied.
            return _discountOfferViewModelFactory?.CreateDiscountOfferViewModel();
        }
    }
}
