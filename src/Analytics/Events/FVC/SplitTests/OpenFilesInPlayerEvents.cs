/*
 * Groups five event types: only FirstStartEvent records the split test group, and only
 * PaySelectedFromEditor carries payment strings.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests
{
    public static class OpenFilesInPlayerEvents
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
        /// Data-free, as are ShowEditor and ClickRemoveLogo.
        /// </summary>
        public class ShowConversionCompleteNotificationEvent : IEvent
        {
        }

        public class ShowEditor : IEvent
        {
        }

        public class ClickRemoveLogo : IEvent
        {
        }

        /// <summary>
        /// Stores two strings but no split test group, so group membership is not part of this
        /// record.
        /// </summary>
        public class PaySelectedFromEditor : IEvent
        {
            public PaySelectedFromEditor(string paymentInformation, string paymentSystem)
            {
                PaymentInformation = paymentInformation;
                PaymentSystem = paymentSystem;
            }

            public string PaymentInformation { get; }

            public string PaymentSystem { get; }
        }
    }
}
