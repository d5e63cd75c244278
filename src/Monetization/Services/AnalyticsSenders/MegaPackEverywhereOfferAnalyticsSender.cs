/*
 * Sends offer show and pay-selected events tagged with the user's MegaPackEverywhere split-test
 * group. These are the same event types the discount sender emits, so the two are not told apart
 * by event type. Pack name, offer and source are not used.
 */
using Analytics;
using Analytics.Events.FVC.SplitTests.MegaPackEverywhere;
using Monetization.Payments;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.AnalyticsSenders
{
    public class MegaPackEverywhereOfferAnalyticsSender : IOfferAnalyticsSender
    {
        private readonly IAnalytics _analytics;

        public MegaPackEverywhereOfferAnalyticsSender(IAnalytics analytics)
        {
            _analytics = analytics;
        }

        public void SendShowOfferEvent(string packName, string source = null)
        {
            _analytics.HandleEvent(new ShowOfferEvent(SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>()));
        }

        public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null)
        {
            _analytics.HandleEvent(new PaySelectedEvent(SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>(), paymentSystem));
        }
    }
}
