/*
 * No fields; the event's type is the only thing it reports.
 */
namespace Analytics.Events.FVC
{
    public class ClickRemoveBrandingOnRemoveBrandingPopupEvent : IEvent
    {
    }
}
