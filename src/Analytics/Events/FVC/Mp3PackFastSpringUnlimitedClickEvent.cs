/*
 * Marker event without members; its class alone identifies it.
 */
namespace Analytics.Events.FVC
{
    public class Mp3PackFastSpringUnlimitedClickEvent : IEvent
    {
    }
}
