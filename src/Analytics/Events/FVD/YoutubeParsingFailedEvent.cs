/*
 * Immutable failure event holding the URL string that failed, unchecked.
 */
namespace Analytics.Events.FVD
{
    public class YoutubeParsingFailedEvent : IEvent
    {
        public YoutubeParsingFailedEvent(string errorUrl)
        {
            ErrorUrl = errorUrl;
        }

        public string ErrorUrl { get; }
    }
}
