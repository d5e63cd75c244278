/*
 * Always returns the MegaPackEverywhere offer design.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public class MegaPackEverywhereOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.MegaPackEverywhere;
        }
    }
}
