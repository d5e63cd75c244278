/*
 * Each Create method returns a new event object of its own kind, stamped with the App value given
 * to the constructor. The events are returned as IEvent, so callers depend only on that interface.
 */
using Analytics.Events.KingLevel;
using Common.App;

namespace Analytics
{
    /// <summary>
    /// Creates the exit offer events tagged with the application they come from.
    /// </summary>
    public class ExitOfferEventsFactory : IExitOfferEventsFactory
    {
        /// <summary>
        /// Fixed for the life of the factory, so one factory never mixes applications.
        /// </summary>
        private readonly App _app;

        public ExitOfferEventsFactory(App app)
        {
            _app = app;
        }

        public IEvent CreateKingLevelOpenedEvent() => new ExitOfferOpened(_app);

        public IEvent CreateKingLevelClosedEvent() => new ExitOfferClosed(_app);

        public IEvent CreateKingLevelPayPalUnlimitedClickEvent() => new ExitOfferPayPalUnlimitedClickEvent(_app);

        public IEvent CreateKingLevelFastSpringUnlimitedClickEvent() => new ExitOfferFastSpringUnlimitedClickEvent(_app);
    }
}
