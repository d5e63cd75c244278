/*
 * Charges a card through Stripe in two steps. Pay first sends the card details for authorization.
 * Only on success does it use the returned token to either charge once or start a subscription,
 * depending on the offer type. Authorization errors are mapped from the error type and parameter
 * name to specific statuses, and payment failures are read from a transaction result body.
 * Timeouts and malformed JSON during the flow become a Fail result instead of an exception.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// Diagnostics carries the server message when one was read; on success it stays null.
    /// </summary>
    public class PaymentResult
    {
        public StripeOperationStatus Status { get; set; }
        public string Diagnostics { get; set; }
    }

    /// <summary>
    /// Card goes to authorization, while Country, Email and ParamId go only to the charge or
    /// subscription request.
    /// </summary>
    public class Customer
    {
        public string Email { get; set; }
        public string ParamId { get; set; }
        public string Country { get; set; }
        public CardInfo Card { get; set; }
    }

    public class CardInfo
    {
        public string Number { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
        public string CVC { get; set; }
    }

    public class StripePayments : IStripePayments
    {
        private readonly IStripePaymentsClient _client;

        public StripePayments(IStripePaymentsClient client)
        {
            _client = client;
        }

        public async Task<PaymentResult> Pay(IOffer offer, Customer customer)
        {
            try
            {
                var result = await AuthorizeCard(customer.Card);

                // Any non-success authorization, including invalid card fields, ends here, and no
                // charge is attempted.
                if (result.Status != StripeOperationStatus.Success)
                {
                    return new PaymentResult
                    {
                        Status = result.Status,
                        Diagnostics = result.Diagnostics,
                    };
                }

                return await PerformPayment(result.Token, offer, customer);
            }
            catch (Exception ex) when (ex is TaskCanceledException || ex is JsonReaderException)
            {
                // Exception types other than these two propagate to the caller.
                return new PaymentResult
                {
                    Status = StripeOperationStatus.Fail,
                    Diagnostics = ex.Message,
                };
            }
        }

        private async Task<AuthResult> AuthorizeCard(CardInfo card)
        {
            var responseFromStripe = await _client.ExecuteCardAuthorizationRequest(card.Number, card.Month, card.Year, card.CVC);
            var responseBody = await responseFromStripe.Content.ReadAsStringAsync();

            // Only status 200 counts as success; any other code, including other 2xx codes, is
            // parsed as an error body.
            return
                responseFromStripe.StatusCode == System.Net.HttpStatusCode.OK
                    ? ProcessSuccessAuthRequestToStripeApi(responseBody)
                    : ProcessFailedAuthRequestToStripeApi(responseBody);
        }
        private AuthResult ProcessSuccessAuthRequestToStripeApi(string response)
        {
            var successResponse = JsonConvert.DeserializeObject<SuccessResponse>(response);
            return new AuthResult
            {
                Status = StripeOperationStatus.Success,
                Token = successResponse.Token
            };
        }

        private AuthResult ProcessFailedAuthRequestToStripeApi(string response)
        {
            var errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(response);

            return new AuthResult
            {
                Status = GetStripeOperationStatusErrorResponse(errorResponse),
                Diagnostics = errorResponse.ErrorResponseDescription.HumanReadableMessage
            };
        }

        private StripeOperationStatus GetStripeOperationStatusErrorResponse(ErrorResponse errorResponse)
        {
            // Example: type "card_error" with param "cvc" gives InvalidCVC; the same param under
            // another type, or an unlisted param, gives Fail.
            if (errorResponse.ErrorResponseDescription.ErrorType == "card_error")
            {
                switch (errorResponse.ErrorResponseDescription.InvalidParameterName)
                {
                    case "number":
                        return StripeOperationStatus.InvalidCardNumber;
                    case "cvc":
                        return StripeOperationStatus.InvalidCVC;
                    case "exp_year":
                        return StripeOperationStatus.InvalidExpiryYear;
                    case "exp_month":
                        return StripeOperationStatus.InvalidExpiryMonth;
                }
            }

            return StripeOperationStatus.Fail;
        }

        private async Task<PaymentResult> PerformPayment(string token, IOffer offer, Customer customer)
        {
            // Unlimited offers are charged once; every other offer type goes to the subscription
            // request.
            var responseFromStripe =
            offer.Type == OfferType.Unlimited
                ? await _client.ExecuteChargeRequest(token, offer, customer.Country, customer.Email, customer.ParamId)
                : await
                    _client.ExecuteSubscriptionRequest(token, offer, customer.Country,
                        customer.Email,
                        customer.ParamId);

            // A 200 response is treated as success without reading its body.
            if (responseFromStripe.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return new PaymentResult
                {
                    Status = StripeOperationStatus.Success,
                };
            }

            try
            {
                var content = await responseFromStripe.Content.ReadAsStringAsync();
                var transactionResult = JsonConvert.DeserializeObject<TransactionResult>(content);

                // StripeError in the body means Fail; any other completion result is reported as
                // Declined, with the server message as diagnostics.
                return new PaymentResult
                {
                    Status = transactionResult.CompletionResult == CompletionResult.StripeError
                        ? StripeOperationStatus.Fail
                        : StripeOperationStatus.Declined,
                    Diagnostics = transactionResult.Message
                };
            }
            catch (Exception)
            {
                // An unreadable or unparsable body still yields Fail, only without diagnostics.
                return new PaymentResult
                {
                    Status = StripeOperationStatus.Fail
                };
            }
        }
    }
}
