/*
 * Immutable click event tagged with an App value; ExitOfferEventsFactory passes the app it holds.
 */
using Common.App;

namespace Analytics.Events.KingLevel
{
    public class ExitOfferPayPalUnlimitedClickEvent : IEvent
    {
        public ExitOfferPayPalUnlimitedClickEvent(App application)
        {
            Application = application;
        }

        public App Application { get; }
    }
}
