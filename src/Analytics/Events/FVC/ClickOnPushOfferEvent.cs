/*
 * Carries no payload; create it with the default constructor and nothing else.
 */
namespace Analytics.Events.FVC
{
    public class ClickOnPushOfferEvent : IEvent
    {
    }
}
