/*
 * Empty event: nothing to pass in and nothing stored.
 */
namespace Analytics.Events.FVC.SplitTests.RemoveLogoAndSpeedUpEvents
{
    public class CloseFakeSavingEvent : IEvent
    {
    }
}
