/*
 * Always returns the Default offer design.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public class DefaultOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.Default;
        }
    }
}
