/*
 * Loads the trial exit offer's header, description and button texts once, after copying the UI
 * culture of the application's dispatcher thread onto the current thread.
 */
using System.Threading;
using System.Windows;
using Monetization.Resources;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.TextProviders.TrialExitOffer
{
    [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
    public class TrialExitOfferTextProvider : ITrialExitOfferTextProvider
    {
        public TrialExitOfferTextProvider()
        {
            // This must run before the reads below. It needs Application.Current, and it leaves
            // the calling thread's UI culture changed after the constructor returns.
            Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            Header = Resources.Monetization.TrialExitOfferHeader;
            Description = Resources.Monetization.TrialExitOfferDescription;
            Button = Resources.Monetization.TrialExitOfferButton;
        }

        public string Header { get; }

        public string Description { get; }

        public string Button { get; }
    }
}
