/*
 * Immutable event carrying a single success flag, true or false.
 */
namespace Analytics.Events
{
    public class SiteIdMappedEvent : IEvent
    {
        public SiteIdMappedEvent(bool success)
        {
            Success = success;
        }

        public bool Success { get; }
    }
}
