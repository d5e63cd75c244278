/*
 * Sends analytics when a discount offer is shown and when a payment system is chosen for an offer;
 * source is optional and defaults to null.
 */
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public interface IDiscountOfferAnalyticsSender
    {
        void SendShowDiscountOfferEvent(string packName, string source = null);
        void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem, string source = null);
    }
}
