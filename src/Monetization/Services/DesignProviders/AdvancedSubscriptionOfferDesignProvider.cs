/*
 * Always returns the week advanced subscription design.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public class AdvancedSubscriptionOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.WeekAdvancedSubscription;
        }
    }
}
