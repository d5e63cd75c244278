/*
 * Fans analytics calls out to registered senders. An instance is built with Create and the With
 * methods. It then forwards each offer event to every offer sender and each discount event to
 * every discount sender, in the order they were added. With no senders of a kind, a call does
 * nothing.
 */
using System.Collections.Generic;
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public class PackAnalyticsSender : IOfferAnalyticsSender, IDiscountOfferAnalyticsSender
    {
        /// <summary>
        /// The two lists are filled separately, so a sender that implements both interfaces
        /// receives both kinds of event only if it is added through both With methods.
        /// </summary>
        private readonly List<IOfferAnalyticsSender> _offerAnalyticsSenders;
        private readonly List<IDiscountOfferAnalyticsSender> _discountOfferAnalyticsSenders;

        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        private PackAnalyticsSender()
        {
            _offerAnalyticsSenders = new List<IOfferAnalyticsSender>();
            _discountOfferAnalyticsSenders = new List<IDiscountOfferAnalyticsSender>();
        }

        public static PackAnalyticsSender Create()
        {
            return new PackAnalyticsSender();
        }

        /// <summary>
        /// Returns this for chaining. For example,
        /// Create().WithOfferAnalyticsSender(a).WithOfferAnalyticsSender(b) sends each offer event
        /// to a and then to b. Adding the same sender twice sends every event to it twice.
        /// </summary>
        public PackAnalyticsSender WithOfferAnalyticsSender(IOfferAnalyticsSender sender)
        {
            _offerAnalyticsSenders.Add(sender);
            return this;
        }

        public PackAnalyticsSender WithDiscountOfferAnalyticsSender(IDiscountOfferAnalyticsSender sender)
        {
            _discountOfferAnalyticsSenders.Add(sender);
            return this;
        }

        public void SendShowOfferEvent(string packName, string source = null)
        {
            // List.ForEach stops at the first exception, so senders after a failing one do not
            // receive that event.
            _offerAnalyticsSenders.ForEach(sender =>
            {
                sender.SendShowOfferEvent(packName, source);
            });
        }

        public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null)
        {
            _offerAnalyticsSenders.ForEach(sender =>
            {
                sender.SendPaySelectedEvent(offer, paymentSystem, source);
            });
        }

        public void SendShowDiscountOfferEvent(string packName, string source = null)
        {
            _discountOfferAnalyticsSenders.ForEach(sender =>
            {
                sender.SendShowDiscountOfferEvent(packName, source);
            });
        }

        public void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem, string source = null)
        {
            _discountOfferAnalyticsSenders.ForEach(sender =>
            {
                sender.SendPaySelectedDiscountEvent(offer, paymentSystem, source);
            });
        }
    }
}
