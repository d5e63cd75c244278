/*
 * Builds the three view models an exit-offer sale screen needs: a state container titled with the
 * exit-offer purchase header, an enter-key view model and a single-offer view model. All texts and
 * flags come from the constructor, and each Create call returns a new instance.
 */
using System.Collections.Generic;
using System.Linq;
using Monetization.Payments;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    public class ExitOfferViewModelsFactory : IExitOfferSaleViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IExitOfferTextProvider _exitOfferTextProvider;
        /// <summary>
        /// Only the first element is used, and CreateOfferViewModel enumerates the sequence again
        /// on every call.
        /// </summary>
        private readonly IEnumerable<IOffer> _offers;
        private readonly bool _isReferralSystemEnabled;

        public ExitOfferViewModelsFactory(IKeyValidationTextProvider keyValidationTextProvider, IExitOfferTextProvider exitOfferTextProvider, IEnumerable<IOffer> offers, bool isReferralSystemEnabled)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _exitOfferTextProvider = exitOfferTextProvider;
            _offers = offers;
            _isReferralSystemEnabled = isReferralSystemEnabled;
        }

        public IExitOfferStateViewModel CreatePackContainerViewModel()
        {
            return new ExitOfferStateViewModel(_exitOfferTextProvider.PurchaseHeader);
        }

        public IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            return new EnterKeyViewModel(_keyValidationTextProvider, _isReferralSystemEnabled);
        }

        public ISingleOfferViewModel CreateOfferViewModel()
        {
            // First() throws InvalidOperationException when the sequence is empty.
            return new ExitOfferViewModel(_offers.First(), _exitOfferTextProvider);
        }
    }
}
