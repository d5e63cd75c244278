/*
 * Builds a contextual-commerce checkout link: GenerateLinkFor feeds the offer's price, the
 * canonical product id from OfferNameToCanonicalProductIdMapping, and the country and services
 * given at construction into a DirectContextualCommercePayment, tags it with the session Guid and
 * returns its link.
 */
using Common.Tools;

namespace Monetization.Payments
{
    public class FvcFastSpringLinkGenerator : ILinkGenerator
    {
        private readonly string _country;
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        private readonly DefaultPaymentUriProviders.IUriProvider _contextualCommerceUriProvider;

        public FvcFastSpringLinkGenerator(string country, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, DefaultPaymentUriProviders.IUriProvider contextualCommerceUriProvider)
        {
            _country = country;
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _contextualCommerceUriProvider = contextualCommerceUriProvider;
        }

        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            // No currency code is passed and there is no local product switch, so which products
            // are accepted is decided by the shared mapping alone.
            var payment = new DirectContextualCommercePayment(
                _webPaymentAnalyticsSender,
                paymentInfo.Offer.Price,
                _contextualCommerceUriProvider,
                OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(paymentInfo.Offer.Product),
                _country);

            payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);
            return payment.GenerateLink();
        }
    }
}
