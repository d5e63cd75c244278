/*
 * Sends Stripe cart analytics for cart opening and pay clicks, tagged with the OfferType and
 * whether the sale is a discount sale. Opening also records whether Stripe is used.
 */
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public interface IStripeShoppingCartAnalyticsSender
    {
        void SendOpenShoppingCartEvent(bool useStripe, OfferType offerType, bool isDiscountSelling);
        void SendClickPayEvent(OfferType offerType, bool isDiscountSelling);
    }
}
