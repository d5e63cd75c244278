/*
 * Marker event with no fields; the type alone is what gets reported.
 */
namespace Analytics.Events.FVD
{
    public class FreeFvdForWebDownloaderApplicationCloseEvent : IEvent
    {
    }
}
