/*
 * Immutable launch event carrying the short application name and the version strings, exactly as
 * the caller passes them.
 */
namespace Analytics.Events.FVD
{
    public class FvdApplicationLaunchEvent : IEvent
    {
        public FvdApplicationLaunchEvent(string shortAppName, string appVersion)
        {
            ShortAppName = shortAppName;
            AppVersion = appVersion;
        }

        public string ShortAppName { get; }

        public string AppVersion { get; }
    }
}
