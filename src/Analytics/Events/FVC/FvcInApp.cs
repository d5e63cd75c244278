/*
 * Groups five immutable event types inside one static class, so each is referred to as
 * FvcInApp.TypeName; the container itself holds no state.
 */
using System;

namespace Analytics.Events.FVC
{
    public static class FvcInApp
    {
        /// <summary>
        /// The duration is whole seconds, so the caller does any rounding; negative values are not
        /// rejected.
        /// </summary>
        public class WarmupFinishedEvent : IEvent
        {
            public WarmupFinishedEvent(int loadingTimeInSeconds)
            {
                LoadingTimeInSeconds = loadingTimeInSeconds;
            }

            public int LoadingTimeInSeconds { get; }
        }

        public class InternetExplorerVersionEvent : IEvent
        {
            /// <summary>
            /// Keeps the given System.Version reference; a null version is stored without a check.
            /// </summary>
            public InternetExplorerVersionEvent(Version version)
            {
                Version = version;
            }

            public Version Version { get; }
        }

        public class StartLoadingEvent : IEvent
        {
            public StartLoadingEvent(string packName)
            {
                PackName = packName;
            }

            public string PackName { get; }
        }

        /// <summary>
        /// Pairs the pack name with a whole-second duration, in the same int form
        /// WarmupFinishedEvent uses.
        /// </summary>
        public class SuccessLoadingEvent : IEvent
        {
            public SuccessLoadingEvent(int loadingTimeInSeconds, string packName)
            {
                LoadingTimeInSeconds = loadingTimeInSeconds;
                PackName = packName;
            }

            public int LoadingTimeInSeconds { get; }

            public string PackName { get; }
        }

        /// <summary>
        /// Unlike SuccessLoadingEvent, records only the pack name and no elapsed time.
        /// </summary>
        public class FailureLoadingEvent : IEvent
        {
            public FailureLoadingEvent(string packName)
            {
                PackName = packName;
            }

            public string PackName { get; }
        }
    }
}
