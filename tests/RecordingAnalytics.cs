using System.Collections.Generic;
using Analytics;

namespace Tests
{
    /// <summary>
    /// Records the events handed to the analytics, in order.
    /// </summary>
    internal sealed class RecordingAnalytics : IAnalytics
    {
        public List<IEvent> Events { get; } = new List<IEvent>();

        public void HandleEvent(IEvent e) => Events.Add(e);
    }
}
