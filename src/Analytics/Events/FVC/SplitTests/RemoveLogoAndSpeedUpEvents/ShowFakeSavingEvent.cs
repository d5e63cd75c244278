/*
 * Marker event with no members; its type alone identifies it.
 */
namespace Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents
{
    public class ShowFakeSavingEvent : IEvent
    {
    }
}
