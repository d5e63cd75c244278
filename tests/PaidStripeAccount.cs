using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Monetization.Payments;
using Monetization.Payments.Stripe;
using Stubs;

namespace Tests
{
    /// <summary>
    /// A paid billing account, for tests only: cards are checked by the billing stand-in, and every
    /// charge and subscription succeeds.
    /// </summary>
    internal sealed class PaidStripeAccount : IStripePaymentsClient
    {
        private readonly StripeBillingServer _cards = new StripeBillingServer();

        public Task<HttpResponseMessage> ExecuteCardAuthorizationRequest(string number, string month, string year, string cvc) =>
            _cards.ExecuteCardAuthorizationRequest(number, month, year, cvc);

        public Task<HttpResponseMessage> ExecuteChargeRequest(string token, IOffer offer, string country, string customerEmail, string paramId) => Paid();

        public Task<HttpResponseMessage> ExecuteSubscriptionRequest(string token, IOffer offer, string country, string customerEmail, string paramId) => Paid();

        private static Task<HttpResponseMessage> Paid() => Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("{}") });
    }
}
