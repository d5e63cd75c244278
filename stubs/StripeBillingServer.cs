// Stand-in for Stripe's card token API and the vendor's billing backend (IStripePaymentsClient).
// A card is checked the way Stripe checks it (number by the Luhn rule, month 1-12, year not past,
// CVC of 3 or 4 digits) and a good card gets a one-use token. The account is unpaid: every charge
// and subscription is declined. Amounts below 0.50 and unknown tokens are refused as Stripe errors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Monetization.Payments;
using Monetization.Payments.Stripe;
using Newtonsoft.Json;

namespace Stubs
{
    public class StripeBillingServer : IStripePaymentsClient
    {
        private readonly HashSet<string> _tokens = new HashSet<string>();

        public Task<HttpResponseMessage> ExecuteCardAuthorizationRequest(string number, string month, string year, string cvc)
        {
            if (!IsValidCardNumber(number))
            {
                return CardError("number", "Your card number is incorrect.");
            }

            int expiryMonth;
            if (!int.TryParse(month, out expiryMonth) || expiryMonth < 1 || expiryMonth > 12)
            {
                return CardError("exp_month", "Your card's expiration month is invalid.");
            }

            int expiryYear;
            // A two-digit year is read as 20xx, and only the year is compared with the current UTC
            // year, so a card whose month has already passed this year still gets a token here;
            // Stripe refuses a card whose expiry month and year are past.
            if (!int.TryParse(year, out expiryYear) || (expiryYear < 100 ? expiryYear + 2000 : expiryYear) < DateTime.UtcNow.Year)
            {
                return CardError("exp_year", "Your card's expiration year is invalid.");
            }

            if (cvc == null || cvc.Length < 3 || cvc.Length > 4 || !cvc.All(char.IsDigit))
            {
                return CardError("cvc", "Your card's security code is invalid.");
            }

            var token = "tok_" + Guid.NewGuid().ToString("N");
            _tokens.Add(token);
            return Answer(HttpStatusCode.OK, JsonConvert.SerializeObject(new SuccessResponse { Token = token }));
        }

        public Task<HttpResponseMessage> ExecuteChargeRequest(string token, IOffer offer, string country, string customerEmail, string paramId)
        {
            return Bill(token, offer);
        }

        public Task<HttpResponseMessage> ExecuteSubscriptionRequest(string token, IOffer offer, string country, string customerEmail, string paramId)
        {
            return Bill(token, offer);
        }

        private Task<HttpResponseMessage> Bill(string token, IOffer offer)
        {
            if (!_tokens.Remove(token))
            {
                return Transaction(HttpStatusCode.BadRequest, CompletionResult.StripeError, "No such token: " + token);
            }

            // This stub applies the 0.50 floor to every currency, while Stripe's minimum charge
            // amount differs from currency to currency.
            if (offer.Price < 0.5)
            {
                return Transaction(HttpStatusCode.BadRequest, CompletionResult.StripeError, "Amount must be at least 0.50 " + offer.Currency.ToCurrencyCode());
            }

            return Transaction((HttpStatusCode) 402, CompletionResult.Error, "Your card was declined.");
        }

        private static bool IsValidCardNumber(string number)
        {
            var digits = (number ?? string.Empty).Replace(" ", string.Empty);
            if (digits.Length < 12 || !digits.All(char.IsDigit))
            {
                return false;
            }

            var sum = 0;
            for (var i = 0; i < digits.Length; i++)
            {
                var digit = digits[digits.Length - 1 - i] - '0';
                sum += i % 2 == 1 ? (digit * 2 > 9 ? digit * 2 - 9 : digit * 2) : digit;
            }

            return sum % 10 == 0;
        }

        private static Task<HttpResponseMessage> CardError(string parameter, string message)
        {
            var error = new ErrorResponse
            {
                ErrorResponseDescription = new ErrorResponseDescription { ErrorType = "card_error", InvalidParameterName = parameter, HumanReadableMessage = message }
            };
            return Answer((HttpStatusCode) 402, JsonConvert.SerializeObject(error));
        }

        private static Task<HttpResponseMessage> Transaction(HttpStatusCode status, CompletionResult result, string message)
        {
            return Answer(status, JsonConvert.SerializeObject(new TransactionResult { CompletionResult = result, Message = message }));
        }

        private static Task<HttpResponseMessage> Answer(HttpStatusCode status, string body)
        {
            return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body) });
        }
    }
}
