/*
 * Produces the exit-offer view models for the trial variant. Only the key-validation text provider
 * and one offer come from outside. The container gets an empty header, and the enter-key view
 * model's referral flag is fixed to false.
 */
using Monetization.Payments;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.TrialExitOffer;
using Monetization.ViewModels;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.KingLevel
{
    [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
    public class TrialAfterExitOfferViewModelsFactory : IExitOfferSaleViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IOffer _offer;

        public TrialAfterExitOfferViewModelsFactory(IKeyValidationTextProvider keyValidationTextProvider, IOffer offer)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _offer = offer;
        }

        public IExitOfferStateViewModel CreatePackContainerViewModel()
        {
            return new TrialAfterExitOfferStateViewModel("");
        }

        public IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            return new EnterKeyViewModel(_keyValidationTextProvider, false);
        }

        public ISingleOfferViewModel CreateOfferViewModel()
        {
            // A new trial text provider is created on every call, so offer view models share no
            // text provider instance.
            return new TrialExitOfferViewModel(_offer, new TrialExitOfferTextProvider());
        }
    }
}
