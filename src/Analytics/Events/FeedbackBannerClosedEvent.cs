/*
 * Marker event with no data; only its type is reported.
 */
namespace Analytics.Events
{
    public class FeedbackBannerClosedEvent : IEvent
    {
    }
}
