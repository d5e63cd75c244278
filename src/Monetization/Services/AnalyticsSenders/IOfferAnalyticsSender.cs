/*
 * Sends analytics when a regular offer is shown and when a payment system is chosen. It has the
 * same shape as the discount sender, with source defaulting to null.
 */
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public interface IOfferAnalyticsSender
    {
        void SendShowOfferEvent(string packName, string source = null);
        void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null);
    }
}
