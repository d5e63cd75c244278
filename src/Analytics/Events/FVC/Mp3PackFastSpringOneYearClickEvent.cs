/*
 * Empty event type; there is no data to pass in or read.
 */
namespace Analytics.Events.FVC
{
    public class Mp3PackFastSpringOneYearClickEvent : IEvent
    {
    }
}
