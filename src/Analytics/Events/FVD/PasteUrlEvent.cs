/*
 * Marker event with no data; only its type is reported.
 */
namespace Analytics.Events.FVD
{
    public class PasteUrlEvent : IEvent
    {
    }
}
