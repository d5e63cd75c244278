/*
 * Single entry point to the pack selling wizards. Wizards are exposed as read-only properties and
 * launched through Start methods. The Gold, RemoveBranding, Subtitles and both Mega start methods
 * take the purchase form source that opened them. Completion is reported as manager events for
 * only some flows, and the RemoveBranding and PopularFormats completions carry their source value.
 * The trial exit offer flow has only start and outcome members here.
 */
using Monetization.Wizards.ExitOffer;
using Monetization.Wizards.Gold;
using Monetization.Wizards.Mega;
using Monetization.Wizards.Mp3Pack;
using Monetization.Wizards.RemoveBranding;
using Monetization.Wizards.Subtitles;
using Monetization.Wizards.SuperSale;
using Monetization.Wizards.SuperSpeed;
using Monetization.Wizards.Web;
using SplitTesting;
using SplitTesting.Tests;
using System;

namespace Monetization.Wizards
{
    public interface ISellingWizardsManager
    {
        IGoldPackSellingWizard GoldPackSellingWizard { get; }

        ISubtitlesPackSellingWizard SubtitlesPackSellingWizard { get; }

        IRemoveBrandingPackSellingWizard RemoveBrandingPackSellingWizard { get; }

        ISuperSpeedPackSellingWizard SuperSpeedPackSellingWizard { get; }

        IWebPackSellingWizard WebPackSellingWizard { get; }

        IMp3PackSellingWizard Mp3PackSellingWizard { get; }

        IMegaPackSellingWizard MegaPackSellingWizard { get; }

        /// <summary>
        /// Same wizard type as MegaPackSellingWizard; the two are started and completed through
        /// separate members.
        /// </summary>
        IMegaPackSellingWizard MegaPackEverywhereSellingWizard { get; }

        /// <summary>
        /// The Fvd and Fvc super-sale wizards have separate properties but share the single
        /// StartSuperSalePackSellingWizard method.
        /// </summary>
        IFvdSuperSalePackSellingWizard FvdSuperSalePackSellingWizard { get; }

        IFvcSuperSalePackSellingWizard FvcSuperSalePackSellingWizard { get; }

        /// <summary>
        /// Typed as IOneClickToCheckoutSellingWizard, which handles already-have-key results.
        /// </summary>
        IOneClickToCheckoutSellingWizard SuperSalePackOneClickToCheckoutSellingWizard { get; }

        IPackThroughExitOfferSellingWizard GoldPackThroughExitOfferSellingWizard { get; }

        IAlreadyHaveKeyWizard AlreadyHaveKeyWizard { get; }
        
        void StartGoldPackSellingWizard(GoldPackPurchaseFormSource source);
        
        void StartRemoveBrandingPackSellingWizard(RemoveBrandingPackPurchaseFormSource source);

        void StartSubtitlesPackSellingWizard(SubtitlesPackPurchaseFormSource source);

        void StartSuperSpeedPackSellingWizard();

        void StartWebPackSellingWizard();
        
        void StartMp3PackSellingWizard();

        void StartMegaPackSellingWizard(MegaPackPurchaseFormSource source);

        void StartMegaPackEverywhereSellingWizard(MegaPackPurchaseFormSource source);

        void StartSuperSalePackSellingWizard();

        void StartSuperSalePackOneClickToCheckoutSellingWizard();

        void StartGoldPackThroughExitOfferSellingWizard();

        void StartAlreadyHaveKeyWizard();
        
        event Action GoldPackSellingWizardCompleted;
        
        /// <summary>
        /// Passes along the RemoveBrandingPackPurchaseFormSource the wizard completed with.
        /// </summary>
        event Action<RemoveBrandingPackPurchaseFormSource> RemoveBrandingPackSellingWizardCompleted;

        event Action SuperSpeedPackSellingWizardCompleted;
        
        event Action MegaPackSellingWizardCompleted;

        event Action MegaPackEverywhereSellingWizardCompleted;

        event Action GoldPackThroughExitOfferSellingWizardCompleted;

        /// <summary>
        /// Reports completion with a PopularFormatsPurchaseFormSource; this interface declares no
        /// property or start method for that flow.
        /// </summary>
        event Action<PopularFormatsPurchaseFormSource> PopularFormatsSellingWizardCompleted;

        /// <summary>
        /// Trial exit offer members: a completion event, a start method, and separate declined and
        /// accepted events, all tagged with the split-test attribute.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
        event Action TrialExitOfferSellingWizardCompleted;

        [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
        void StartTrialExitOfferSellingWizard();

        [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
        event Action TrialExitOfferSellingWizard_OfferDeclined;

        [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
        event Action TrialExitOfferSellingWizard_OfferAccepted;
    }
}
