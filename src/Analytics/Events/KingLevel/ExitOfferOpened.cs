/*
 * Immutable event tagged with the App value it is built for, without checks.
 */
using Common.App;

namespace Analytics.Events.KingLevel
{
    public class ExitOfferOpened : IEvent
    {
        public ExitOfferOpened(App application)
        {
            Application = application;
        }

        public App Application { get; }
    }
}
