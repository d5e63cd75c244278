/*
 * Declares no members, so there is nothing to set up.
 */
namespace Analytics.Events.FVC
{
    public class SubtitlesPackFastSpringUnlimitedClickEvent : IEvent
    {
    }
}
