/*
 * Always returns the RBLimitedWeekAdvancedSubscription design. The attribute ties the class to the
 * RBlimitedOfferSplitTest experiment.
 */
using Monetization.Model;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.DesignProviders
{
    [ShouldBeRemovedWithExperiment(typeof(RBlimitedOfferSplitTest))]
    public class RBLimitedAdvancedSubscriptionOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.RBLimitedWeekAdvancedSubscription;
        }
    }
}
