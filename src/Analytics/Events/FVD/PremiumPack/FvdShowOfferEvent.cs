/*
 * Marker event with no fields; only its type is reported.
 */
namespace Analytics.Events.FVD.PremiumPack
{
    public class FvdShowOfferEvent : IEvent
    {
    }
}
