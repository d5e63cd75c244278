/*
 * Immutable event tagged with the App value it is built for.
 */
using Common.App;

namespace Analytics.Events.KingLevel
{
    public class ExitOfferClosed : IEvent
    {
        public ExitOfferClosed(App application)
        {
            Application = application;
        }

        public App Application { get; }
    }
}
