/*
 * Returns the OfferDesign for offers.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public interface IOfferDesignProvider
    {
        OfferDesign GetOfferDesign();
    }
}
