/*
 * Empty event type with no properties to fill.
 */
namespace Analytics.Events.FVC
{
    public class RemoveBrandingOutputFormShownEvent : IEvent
    {
    }
}
