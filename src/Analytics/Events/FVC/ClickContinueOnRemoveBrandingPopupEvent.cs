/*
 * Member-less event type whose meaning comes solely from its class.
 */
namespace Analytics.Events.FVC
{
    public class ClickContinueOnRemoveBrandingPopupEvent : IEvent
    {
    }
}
