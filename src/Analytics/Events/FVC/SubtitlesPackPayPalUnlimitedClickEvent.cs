/*
 * Empty class; its type says everything about the event.
 */
namespace Analytics.Events.FVC
{
    public class SubtitlesPackPayPalUnlimitedClickEvent : IEvent
    {
    }
}
