/*
 * Produces the premium pack offers as a sequence of IOffer built from a subscription price
 * provider.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public interface IFvdPackOffersFactory
    {
        IEnumerable<IOffer> GetPremiumPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
    }
}
