/*
 * Immutable event holding the rate as given; no range is enforced.
 */
namespace Analytics.Events
{
    public class FeedbackSentEvent : IEvent
    {
        public FeedbackSentEvent(int rate)
        {
            Rate = rate;
        }

        public int Rate { get; }
    }
}
