/*
 * Marker event with no fields; only its type is reported.
 */
namespace Analytics.Events.FVD.FvdRemoveBrandingAttentionPopup
{
    public class FvdRemoveBrandingAttentionPopupContinueWithLogoClickEvent : IEvent
    {
    }
}
