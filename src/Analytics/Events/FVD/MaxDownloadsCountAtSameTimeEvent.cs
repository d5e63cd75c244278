/*
 * Immutable event holding one count; any int is accepted, negatives included.
 */
namespace Analytics.Events.FVD
{
    public class MaxDownloadsCountAtSameTimeEvent : IEvent
    {
        public MaxDownloadsCountAtSameTimeEvent(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }
}
