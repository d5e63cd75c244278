// Stand-in for the payment-link server: answers GET /api/PaymentUrl?... with a PayPal checkout URL
// built from the query (price, currency, product_name, country, custom, discount_amount and the
// first_payment_price / first_period_length / first_period_time_unit of a subscription). Any other
// request gets 404.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
    public class PaymentLinkServer : HttpMessageHandler
    {
        private const string PayPalCheckout = "https://www.paypal.com/cgi-bin/webscr";
        private const string Business = "paypal@vendor.example";

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.Method != HttpMethod.Get || request.RequestUri.AbsolutePath != "/api/PaymentUrl")
            {
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.NotFound));
            }

            var query = ParseQuery(request.RequestUri.Query);
            var subscription = query.ContainsKey("first_payment_price");
            var link = new StringBuilder(PayPalCheckout + (subscription ? "?cmd=_xclick-subscriptions" : "?cmd=_xclick"));
            Append(link, "business", Business);
            Append(link, "item_name", Get(query, "product_name"));
            Append(link, "currency_code", Get(query, "currency"));
            Append(link, "lc", Get(query, "country"));
            Append(link, "custom", Get(query, "custom"));
            if (subscription)
            {
                // Trial period at the first price, then the same period at the regular price.
                Append(link, "a1", Get(query, "first_payment_price"));
                Append(link, "p1", Get(query, "first_period_length"));
                Append(link, "t1", Get(query, "first_period_time_unit"));
                Append(link, "a3", Get(query, "price"));
                Append(link, "p3", Get(query, "first_period_length"));
                Append(link, "t3", Get(query, "first_period_time_unit"));
                Append(link, "src", "1");
            }
            else
            {
                Append(link, "amount", Get(query, "price"));
            }

            if (query.ContainsKey("discount_amount"))
            {
                Append(link, "discount_amount", Get(query, "discount_amount"));
            }

            Console.WriteLine("payment-link server: " + link);
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(link.ToString()) });
        }

        private static Dictionary<string, string> ParseQuery(string query)
        {
            var values = new Dictionary<string, string>();
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                values[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
            }

            return values;
        }

        private static string Get(Dictionary<string, string> query, string key)
        {
            string value;
            return query.TryGetValue(key, out value) ? value : string.Empty;
        }

        private static void Append(StringBuilder link, string key, string value)
        {
            link.Append("&").Append(key).Append("=").Append(Uri.EscapeDataString(value));
        }
    }
}
