/*
 * Always returns the NewMegaPack offer design.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public class MegaPackOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.NewMegaPack;
        }
    }
}
