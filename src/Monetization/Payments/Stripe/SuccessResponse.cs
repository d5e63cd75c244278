/*
 * Maps the "id" field of a successful authorization response to the token that the payment request
 * then uses.
 */
using Newtonsoft.Json;

namespace Monetization.Payments.Stripe
{
    public class SuccessResponse
    {
        [JsonProperty("id")]
        public string Token { get; set; }
    }
}
