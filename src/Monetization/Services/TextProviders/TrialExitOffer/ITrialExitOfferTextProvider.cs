using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.TextProviders.TrialExitOffer
{
    /// <summary>
    /// Provide texts for the trial exit offer page
    /// </summary>
    [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
    public interface ITrialExitOfferTextProvider
    {
        /// <summary>
        /// Only three texts. The interface is tied to TrialAfterExitOfferSplitTest and goes with
        /// it.
        /// </summary>
        string Header { get; }

        string Description { get; }

        string Button { get; }
    }
}
