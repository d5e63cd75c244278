/*
 * Wraps the Stripe API calls the payment flow uses; each returns the raw HTTP response for the
 * caller to interpret.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// Interface clarifies Stripe API methods used in the Payment API
    /// </summary>
    public interface IStripePaymentsClient
    {
        Task<HttpResponseMessage> ExecuteCardAuthorizationRequest(String number, string month, string year, string cvc);
        /// <summary>
        /// Charge and subscription requests take the same arguments: token, offer, country,
        /// customer email and a parameter id.
        /// </summary>
        Task<HttpResponseMessage> ExecuteChargeRequest(String token, IOffer offer, string country, string customerEmail, string paramId);
        Task<HttpResponseMessage> ExecuteSubscriptionRequest(String token, IOffer offer, string country,
            string customerEmail, string paramId);
    }
}
