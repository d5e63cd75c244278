/*
 * No members; the event type by itself is the only information it carries.
 */
namespace Analytics.Events.FVC
{
    public class GiraffeGoldPackPayPalClickEvent : IEvent
    {
    }
}
