/*
 * Static container for seven event types: the two login events record whether an email was
 * collected, and the other five carry no data.
 */
namespace Analytics.Events.FVC.SplitTests
{
    public static class EmailCollectingSoft
    {
        public class ShowPopup : IEvent
        {
        }

        /// <summary>
        /// EmailCollected is fixed at construction; FacebookLogin has the same shape.
        /// </summary>
        public class GoogleLogin : IEvent
        {
            public GoogleLogin(bool emailCollected)
            {
                EmailCollected = emailCollected;
            }

            public bool EmailCollected { get; }
        }

        public class FacebookLogin : IEvent
        {
            public FacebookLogin(bool emailCollected)
            {
                EmailCollected = emailCollected;
            }

            public bool EmailCollected { get; }
        }

        public class EmailError : IEvent
        {
        }

        /// <summary>
        /// Unlike the two social login events, it carries no EmailCollected flag.
        /// </summary>
        public class EmailLogin : IEvent
        {
        }

        public class CancelPopup : IEvent
        {
        }

        public class ClosePopup : IEvent
        {
        }
    }
}
