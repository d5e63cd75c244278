/*
 * Callers start from Build.HttpContentForGoogleAnalytics, chain the With calls, then pass the
 * builder where HttpContent is wanted, and the implicit conversion encodes the list. Every call
 * appends to the same list, so fields from all calls on one instance end up in one hit.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace Analytics.Google.DSL
{
    /// <summary>
    /// Builds the form of one Measurement Protocol event hit (v=1, t=event). Parameters given
    /// as null are left out. Converts to <see cref="HttpContent"/> where one is expected.
    /// </summary>
    public class FormUrlEncodedContentForGoogleAnalyticsBuilder
    {
        /// <summary>
        /// Fields go out as v, t, then the calls in the order they were made; a repeated call adds
        /// a second pair of the same name rather than replacing the first.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("v", "1"),
            new KeyValuePair<string, string>("t", "event")
        };

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithTrackingId(string trackingId) => With("tid", trackingId);

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithClientId(string clientId) => With("cid", clientId);

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithCategory(string category) => With("ec", category);

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithAction(string action) => With("ea", action);

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithLabel(string label) => With("el", label);

        /// <summary>
        /// Sent as cd1, cd2, ... in list order.
        /// </summary>
        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithCustomDimensions(IList<string> customDimensions)
        {
            // customDimensions must not be null. The index advances even for null entries, which
            // With drops, so ["a", null, "b"] gives cd1=a and cd3=b with no cd2.
            for (var i = 0; i < customDimensions.Count; i++)
            {
                With("cd" + (i + 1), customDimensions[i]);
            }

            return this;
        }

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithSessionControl(string sessionControl) => With("sc", sessionControl);

        public static implicit operator HttpContent(FormUrlEncodedContentForGoogleAnalyticsBuilder builder)
        {
            // Encodes the fields present at the moment of conversion; later With calls only reach
            // content converted afterwards.
            return new FormUrlEncodedContent(builder._fields);
        }

        private FormUrlEncodedContentForGoogleAnalyticsBuilder With(string name, string value)
        {
            // Null is the only value skipped; an empty string is still sent as an empty field.
            if (value != null)
            {
                _fields.Add(new KeyValuePair<string, string>(name, value));
            }

            return this;
        }
    }
}
