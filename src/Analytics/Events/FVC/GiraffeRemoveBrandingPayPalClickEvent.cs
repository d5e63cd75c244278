/*
 * Marker event with no state; only its class identifies it.
 */
namespace Analytics.Events.FVC
{
    public class GiraffeRemoveBrandingPayPalClickEvent : IEvent
    {
    }
}
