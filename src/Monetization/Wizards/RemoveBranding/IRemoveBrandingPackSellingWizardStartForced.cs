/*
 * Extends the remove-branding wizard with a Start overload that takes isForced; the plain Start
 * stays available from the base interface.
 */
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.RemoveBranding
{
    /// <summary>
    /// RBOfferLimited experiment related method signature
    /// </summary>
    [ShouldBeRemovedWithExperiment(typeof(RBlimitedOfferSplitTest))]
    public interface IRemoveBrandingPackSellingWizardStartForced : IRemoveBrandingPackSellingWizard
    {
        void Start(bool isForced);
    }
}
