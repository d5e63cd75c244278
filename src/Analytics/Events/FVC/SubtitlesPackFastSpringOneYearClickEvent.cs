/*
 * Data-free event; instances differ by nothing but identity.
 */
namespace Analytics.Events.FVC
{
    public class SubtitlesPackFastSpringOneYearClickEvent : IEvent
    {
    }
}
