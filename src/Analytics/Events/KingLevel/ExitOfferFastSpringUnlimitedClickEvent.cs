/*
 * Immutable click event tagged with an App value; ExitOfferEventsFactory supplies its own.
 */
using Common.App;

namespace Analytics.Events.KingLevel
{
    public class ExitOfferFastSpringUnlimitedClickEvent : IEvent
    {
        public ExitOfferFastSpringUnlimitedClickEvent(App application)
        {
            Application = application;
        }

        public App Application { get; }
    }
}
