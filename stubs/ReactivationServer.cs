// Stand-in for the reactivation server (GET .../Reactivation/reactivate.php?key=..&guid=..) as
// the IWebClient the reactivation API reads it through. It refuses every reactivation: a key may
// be moved to another machine once per waiting period, counted from the first request seen for
// the key, and the answer tells how many days are left. Other addresses answer 404.
using System;
using System.Collections.Generic;
using System.Net;
using Common.Interfaces;
using Newtonsoft.Json;

namespace Stubs
{
    public class ReactivationServer : IWebClient
    {
        private readonly int _waitingDays;
        private readonly Dictionary<string, DateTime> _firstRequests = new Dictionary<string, DateTime>();

        public ReactivationServer(int waitingDays = 30)
        {
            _waitingDays = waitingDays;
        }

        public string GetString(Uri address)
        {
            if (!address.AbsolutePath.EndsWith("/Reactivation/reactivate.php", StringComparison.OrdinalIgnoreCase))
                throw new WebException("The remote server returned an error: (404) Not Found.");

            var query = new Dictionary<string, string>();
            foreach (var pair in address.Query.TrimStart('?').Split('&'))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                if (parts.Length == 2)
                    query[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
            }

            string key, guid;
            if (!query.TryGetValue("key", out key) || key.Length == 0 || !query.TryGetValue("guid", out guid) || guid.Length == 0)
                return JsonConvert.SerializeObject(new { IsSuccess = false, DaysBeforeNextActivation = -1, Message = "key and guid are required" });

            DateTime firstRequest;
            if (!_firstRequests.TryGetValue(key, out firstRequest))
                _firstRequests[key] = firstRequest = DateTime.Today;

            var daysLeft = Math.Max(1, _waitingDays - (DateTime.Today - firstRequest).Days);
            return JsonConvert.SerializeObject(new { IsSuccess = false, DaysBeforeNextActivation = daysLeft, Message = string.Empty });
        }
    }
}
