// Stand-in for the Google Analytics collect endpoint (https://www.google-analytics.com/collect):
// records the form fields of every hit posted to it, decoded, and answers 200 OK.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
    public class GoogleAnalyticsCollectHandler : HttpMessageHandler
    {
        private readonly List<IReadOnlyDictionary<string, string>> _hits = new List<IReadOnlyDictionary<string, string>>();

        /// <summary>
        /// The posted forms in the order they arrived.
        /// </summary>
        public IReadOnlyList<IReadOnlyDictionary<string, string>> Hits
        {
            get
            {
                lock (_hits)
                {
                    return _hits.ToList();
                }
            }
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var form = await request.Content.ReadAsStringAsync();
            var fields = form.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(pair => Decode(pair[0]), pair => pair.Length > 1 ? Decode(pair[1]) : "");
            lock (_hits)
            {
                _hits.Add(fields);
            }

            return new HttpResponseMessage(HttpStatusCode.OK) { RequestMessage = request };
        }

        private static string Decode(string value) => Uri.UnescapeDataString(value.Replace('+', ' '));
    }
}
