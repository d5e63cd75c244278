/*
 * JSON shape of the error body from card authorization; StripePayments reads type and param to
 * choose a status, and message as diagnostics.
 */
using Newtonsoft.Json;

namespace Monetization.Payments.Stripe
{
    public class ErrorResponseDescription
    {
        [JsonProperty("type")]
        public string ErrorType { get; set; }

        /// <summary>
        /// Names the rejected card field, such as "cvc"; it affects the status only when type is
        /// "card_error".
        /// </summary>
        [JsonProperty("param")]
        public string InvalidParameterName { get; set; }

        [JsonProperty("message")]
        public string HumanReadableMessage { get; set; }
    }

    public class ErrorResponse
    {
        [JsonProperty("error")]
        public ErrorResponseDescription ErrorResponseDescription { get; set; }
    }
}
