/*
 * Downloads the text at an address in one blocking call and decodes it as UTF-8, using and
 * disposing a new System.Net.WebClient on each call.
 */
using System;
using System.Text;
using Common.Interfaces;

namespace Common.Tools
{
    /// <summary>
    /// <see cref="IWebClient"/> over <see cref="System.Net.WebClient"/>.
    /// </summary>
    public class WebClient : IWebClient
    {
        public string GetString(Uri address)
        {
            using (var client = new System.Net.WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(address);
            }
        }
    }
}
