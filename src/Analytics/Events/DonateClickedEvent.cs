/*
 * Empty event type: the class itself is the whole payload, with no fields to fill.
 */
namespace Analytics.Events
{
    public class DonateClickedEvent : IEvent
    {
    }
}
