/*
 * Immutable event holding a determination status string and the elapsed time as a TimeSpan, both
 * stored exactly as passed.
 */
using System;

namespace Analytics.Events
{
    public class RemoteExperimentDeterminationEvent : IEvent
    {
        public RemoteExperimentDeterminationEvent(string determinationStatus, TimeSpan timerElapsed)
        {
            DeterminationStatus = determinationStatus;
            TimerElapsed = timerElapsed;
        }

        public string DeterminationStatus { get; }

        public TimeSpan TimerElapsed { get; }
    }
}
