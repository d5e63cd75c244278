namespace Analytics.Google.DSL
{
    /// <summary>
    /// Entry of the builders for Google Analytics requests.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// A new builder on every read, so concurrent senders never share one.
        /// </summary>
        public static FormUrlEncodedContentForGoogleAnalyticsBuilder HttpContentForGoogleAnalytics => new FormUrlEncodedContentForGoogleAnalyticsBuilder();
    }
}
