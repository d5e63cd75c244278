/*
 * Marker event with no fields; its type is the whole message.
 */
namespace Analytics.Events.FVD
{
    public class FreeFvdForWebDownloaderDownloadCompleteEvent : IEvent
    {
    }
}
