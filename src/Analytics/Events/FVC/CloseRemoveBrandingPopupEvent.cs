/*
 * Data-free marker event; nothing is stored on its instances.
 */
namespace Analytics.Events.FVC
{
    public class CloseRemoveBrandingPopupEvent : IEvent
    {
    }
}
