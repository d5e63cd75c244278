/*
 * Always returns the MegaPackForWeek offer design.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public class MegaPackForWeekOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.MegaPackForWeek;
        }
    }
}
