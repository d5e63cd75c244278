/*
 * Asks the reactivation web service to reactivate a key for one machine identifier and turns every
 * outcome into a ReactivateResponse instead of throwing. The JSON reply is deserialized, and
 * failures become a response with IsSuccess false and DaysBeforeNextActivation -1.
 */
using System;
using System.Dynamic;
using Common.Interfaces;
using Common.Tools;
using Monetization.Model;
using Newtonsoft.Json;

namespace Monetization.Services.ReactivateKey
{
    public class ReactivateKeyApi : IReactivateKeyApi
    {
        private readonly IWebClient _client;
        private readonly IEnvironmentProvider _environmentProvider;

        private string ReactivationHostName
        {
            get
            {
                // Evaluated on every request, and only the Release environment selects the
                // production host.
                return _environmentProvider.GetEnvironment() == ApplicationEnvironment.Release
                    ? "https://activation.vendor.example"
                    : "https://staging-activation.vendor.example";
            }
        }

        public ReactivateKeyApi(IWebClient client, IEnvironmentProvider environmentProvider)
        {
            _client = client;
            _environmentProvider = environmentProvider;
        }

        public ReactivateResponse ReactivateKeyForMachine(string key, string guid)
        {
            try
            {
                // Building the URL happens inside the try, so a null guid or a failing environment
                // provider also becomes a failure response carrying the exception message.
                var url = new Uri(string.Format("{0}/Reactivation/reactivate.php?key={1}&guid={2}", ReactivationHostName, key, guid.ToLower()));
                var response = _client.GetString(url);
                var result = JsonConvert.DeserializeObject<ReactivateResponse>(response);

                return result ?? new ReactivateResponse() {IsSuccess = false, DaysBeforeNextActivation = -1, Message = "Error in url responce!"};
            }
            catch (Exception e)
            {
                return new ReactivateResponse() { IsSuccess = false, DaysBeforeNextActivation = -1, Message = e.Message };
            }
        }
    }
}
