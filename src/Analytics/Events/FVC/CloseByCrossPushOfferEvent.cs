/*
 * Empty event class that needs no construction arguments and holds no state.
 */
namespace Analytics.Events.FVC
{
    public class CloseByCrossPushOfferEvent : IEvent
    {
    }
}
