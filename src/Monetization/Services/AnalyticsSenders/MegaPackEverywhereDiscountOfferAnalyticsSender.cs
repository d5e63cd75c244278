/*
 * Reports discount offer shows and pay selections for the MegaPackEverywhere split test. Each
 * event carries the user's group in that test, and the pay event also carries the payment system.
 * The pack name, offer and source arguments are ignored.
 */
using Analytics;
using Analytics.Events.FVC.SplitTests.MegaPackEverywhere;
using Monetization.Payments;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.AnalyticsSenders
{
    public class MegaPackEverywhereDiscountOfferAnalyticsSender : IDiscountOfferAnalyticsSender
    {
        private readonly IAnalytics _analytics;

        public MegaPackEverywhereDiscountOfferAnalyticsSender(IAnalytics analytics)
        {
            _analytics = analytics;
        }

        public void SendShowDiscountOfferEvent(string packName, string source = null)
        {
            // The group is looked up again on each call rather than cached in the sender.
            _analytics.HandleEvent(new ShowOfferEvent(SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>()));
        }

        public void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem, string source = null)
        {
            _analytics.HandleEvent(new PaySelectedEvent(SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>(), paymentSystem));
        }
    }
}
