/*
 * Produces the offers that pack sales present. Each per-pack method returns a sequence of IOffer
 * priced by an ISubscriptionPricesProvider, one method per pack, including gold and two mega
 * variants.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public interface IPackOffersFactory
    {
        IEnumerable<IOffer> GetWebPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetGoldPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetMp3PackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetSubtitlesPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetSuperSpeedPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetRemoveBrandingPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetMegaPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetMegaPackEverywhereOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        /// <summary>
        /// The exit offer and super sale offer are single IOffer values, priced by an
        /// IUnlimitedPriceProvider instead of a subscription provider.
        /// </summary>
        IOffer GetPackThroughExitOffer(IUnlimitedPriceProvider exitOfferPriceProvider);
        IOffer GetSuperSalePackOffer(IUnlimitedPriceProvider superSalePriceProvider);
    }
}
