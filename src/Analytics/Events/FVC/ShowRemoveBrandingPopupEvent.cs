/*
 * Parameterless, member-less event type; only its class matters.
 */
namespace Analytics.Events.FVC
{
    public class ShowRemoveBrandingPopupEvent : IEvent
    {
    }
}
