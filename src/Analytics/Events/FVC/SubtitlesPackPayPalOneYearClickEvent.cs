/*
 * Marker event type that holds no values at all.
 */
namespace Analytics.Events.FVC
{
    public class SubtitlesPackPayPalOneYearClickEvent : IEvent
    {
    }
}
