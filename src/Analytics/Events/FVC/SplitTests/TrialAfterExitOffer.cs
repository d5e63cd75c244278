/*
 * Groups six event types: FirstStartEvent stores the split test group, while the other five carry
 * no data and differ only by type.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests
{
    public static class TrialAfterExitOffer
    {
        public class FirstStartEvent : IEvent
        {
            public FirstStartEvent(SplitTestGroup group)
            {
                Group = group;
            }

            public SplitTestGroup Group { get; }
        }

        /// <summary>
        /// Data-free, like the four types after it.
        /// </summary>
        public class BuyBeforeTrialOffer : IEvent
        {
        }

        public class AcceptedFirstTimeEvent : IEvent
        {
        }

        public class AcceptedFromFirstOfferEvent : IEvent
        {
        }

        public class TrialOfferFirstShownEvent : IEvent
        {
        }

        public class OfferDeclined : IEvent
        {
        }
    }
}
