/*
 * Marker event with no data; the type alone is what gets reported.
 */
namespace Analytics.Events.FVD.PremiumPack
{
    public class FvdShowRemoveBrandingOfferEvent : IEvent
    {
    }
}
