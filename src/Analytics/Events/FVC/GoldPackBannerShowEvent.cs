/*
 * Marker event type without members; its class is the whole signal.
 */
namespace Analytics.Events.FVC
{
    public class GoldPackBannerShowEvent : IEvent
    {
    }
}
