/*
 * Empty event class with nothing to set; construct it without arguments.
 */
namespace Analytics.Events.FVC
{
    public class GiraffeMp3PackFastSpringClickEvent : IEvent
    {
    }
}
