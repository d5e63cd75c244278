/*
 * Builds the King Level view models for the exit offer. It makes a container titled with the
 * purchase header, enter-key view models that share one text provider and the referral flag, and
 * an offer view model for the first offer. Each call returns a new instance.
 */
using System.Collections.Generic;
using System.Linq;
using Monetization.Payments;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    public class KingLevelExitOfferSaleViewModelsFactory : IExitOfferSaleViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IKingLevelFormTextProvider _packFormsTextProvider;
        private readonly IEnumerable<IOffer> _offers;
        /// <summary>
        /// False unless the caller passes true; every enter-key view model built here gets the same
        /// value.
        /// </summary>
        private readonly bool _isReferralSystemEnabled;

        public KingLevelExitOfferSaleViewModelsFactory(IKeyValidationTextProvider keyValidationTextProvider, IKingLevelFormTextProvider packFormsTextProvider, IEnumerable<IOffer> offers, bool isReferralSystemEnabled = false)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _packFormsTextProvider = packFormsTextProvider;
            _offers = offers;
            _isReferralSystemEnabled = isReferralSystemEnabled;
        }

        public IExitOfferStateViewModel CreatePackContainerViewModel()
        {
            return new ExitOfferStateViewModel(_packFormsTextProvider.PurchaseHeader);
        }

        public IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            return new EnterKeyViewModel(_keyValidationTextProvider, _isReferralSystemEnabled);
        }

        public ISingleOfferViewModel CreateOfferViewModel()
        {
            // Only the first offer is used, and an empty sequence makes First throw
            // InvalidOperationException. The sequence is enumerated on each call, so a lazy query
            // runs again.
            return new KingLevelOfferViewModel(_offers.First(), _packFormsTextProvider);
        }
    }
}
