/*
 * Marker event with no fields; its type is the whole message.
 */
namespace Analytics.Events.FVD.FvdRemoveBrandingAttentionPopup
{
    public class FvdRemoveBrandingAttentionPopupShowEvent : IEvent
    {
    }
}
