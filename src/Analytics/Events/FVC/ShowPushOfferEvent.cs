/*
 * Marker event that carries no values; its class is the signal.
 */
namespace Analytics.Events.FVC
{
    public class ShowPushOfferEvent : IEvent
    {
    }
}
