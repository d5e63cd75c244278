/*
 * Adds no behaviour to ExitOfferStateViewModel; the constructor hands the title to the base.
 */
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.ViewModels
{
    public class TrialAfterExitOfferStateViewModel : ExitOfferStateViewModel
    {
        public TrialAfterExitOfferStateViewModel(string title)
            : base(title)
        {
        }
    }
}
