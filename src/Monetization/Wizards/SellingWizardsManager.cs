/*
 * Starts and tracks the selling wizards of every pack family. Each Start method asks one factory
 * for a new wizard and stores it in the matching property, replacing any earlier one. It
 * subscribes to the wizard's completion where the manager has an event for it, then calls Start.
 * Subscribing before Start means a wizard that completes inside its own Start still reaches the
 * manager's subscribers. The gold, remove branding, super speed, both mega, gold exit offer and
 * trial exit offer wizards forward completion this way. The trial one also forwards offer accepted
 * and declined.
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
    /// <summary>
    /// Creates each wizard with its family's factory, keeps it in its property, passes its
    /// completion on and starts it. One of the two super sale factories may be null.
    /// </summary>
    public class SellingWizardsManager : ISellingWizardsManager
    {
        /// <summary>
        /// Each factory is kept for the manager's lifetime and produces a new wizard on every
        /// matching Start call.
        /// </summary>
        private readonly IGoldPackSellingWizardFactory _goldPackSellingWizardFactory;
        private readonly ISubtitlesPackSellingWizardFactory _subtitlesPackSellingWizardFactory;
        private readonly IRemoveBrandingPackSellingWizardFactory _removeBrandingPackSellingWizardFactory;
        private readonly ISuperSpeedPackSellingWizardFactory _superSpeedPackSellingWizardFactory;
        private readonly IWebPackSellingWizardFactory _webPackSellingWizardFactory;
        private readonly IMp3PackSellingWizardFactory _mp3PackSellingWizardFactory;
        private readonly IMegaPackSellingWizardFactory _megaPackSellingWizardFactory;
        /// <summary>
        /// This field has the same type as the one above. The two are told apart only by
        /// constructor argument position, so swapping those arguments swaps the wizards without any
        /// error.
        /// </summary>
        private readonly IMegaPackSellingWizardFactory _megaPackEverywhereSellingWizardFactory;
        private readonly IFvdSuperSalePackSellingWizardFactory _fvdSuperSalePackSellingWizardFactory;
        private readonly IFvcSuperSalePackSellingWizardFactory _fvcSuperSalePackSellingWizardFactory;
        /// <summary>
        /// This shares its interface type with the trial exit offer factory, so constructor
        /// argument order decides which exit offer each Start method builds.
        /// </summary>
        private readonly IPackThroughExitOfferSellingWizardFactory _goldPackThroughExitOfferSellingWizardFactory;
        private readonly IAlreadyHaveKeyWizardFactory _alreadyHaveKeyWizardFactory;
        /// <summary>
        /// Marks this field as tied to TrialAfterExitOfferSplitTest, together with the trial
        /// property, events and start method below.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
        private readonly IPackThroughExitOfferSellingWizardFactory _trialExitOfferSellingWizardFactory;

        /// <summary>
        /// Stores the factories without checks. StartSuperSalePackSellingWizard treats the fvd
        /// factory as optional.
        /// </summary>
        public SellingWizardsManager(
            IGoldPackSellingWizardFactory goldPackSellingWizardFactory,
            ISubtitlesPackSellingWizardFactory subtitlesPackSellingWizardFactory,
            IRemoveBrandingPackSellingWizardFactory removeBrandingPackSellingWizardFactory,
            ISuperSpeedPackSellingWizardFactory superSpeedPackSellingWizardFactory,
            IWebPackSellingWizardFactory webPackSellingWizardFactory,
            IMp3PackSellingWizardFactory mp3PackSellingWizardFactory,
            IMegaPackSellingWizardFactory megaPackSellingWizardFactory,
            IMegaPackSellingWizardFactory megaPackEverywhereSellingWizardFactory,
            IFvdSuperSalePackSellingWizardFactory fvdSuperSalePackSellingWizardFactory,
            IFvcSuperSalePackSellingWizardFactory fvcSuperSalePackSellingWizardFactory,
            IPackThroughExitOfferSellingWizardFactory goldPackThroughExitOfferSellingWizardFactory,
            IAlreadyHaveKeyWizardFactory alreadyHaveKeyWizardFactory,
            IPackThroughExitOfferSellingWizardFactory trialExitOfferSellingWizardFactory)
        {
            _goldPackSellingWizardFactory = goldPackSellingWizardFactory;
            _subtitlesPackSellingWizardFactory = subtitlesPackSellingWizardFactory;
            _removeBrandingPackSellingWizardFactory = removeBrandingPackSellingWizardFactory;
            _superSpeedPackSellingWizardFactory = superSpeedPackSellingWizardFactory;
            _webPackSellingWizardFactory = webPackSellingWizardFactory;
            _mp3PackSellingWizardFactory = mp3PackSellingWizardFactory;
            _megaPackSellingWizardFactory = megaPackSellingWizardFactory;
            _megaPackEverywhereSellingWizardFactory = megaPackEverywhereSellingWizardFactory;
            _fvdSuperSalePackSellingWizardFactory = fvdSuperSalePackSellingWizardFactory;
            _fvcSuperSalePackSellingWizardFactory = fvcSuperSalePackSellingWizardFactory;
            _goldPackThroughExitOfferSellingWizardFactory = goldPackThroughExitOfferSellingWizardFactory;
            _alreadyHaveKeyWizardFactory = alreadyHaveKeyWizardFactory;
            _trialExitOfferSellingWizardFactory = trialExitOfferSellingWizardFactory;
        }

        /// <summary>
        /// Each property holds the most recently started wizard of its kind and stays null until
        /// that kind is started. It is set before Start is called, so it already points at the new
        /// wizard while that wizard starts.
        /// </summary>
        public IGoldPackSellingWizard GoldPackSellingWizard { get; private set; }

        public ISubtitlesPackSellingWizard SubtitlesPackSellingWizard { get; private set; }

        public IRemoveBrandingPackSellingWizard RemoveBrandingPackSellingWizard { get; private set; }

        public ISuperSpeedPackSellingWizard SuperSpeedPackSellingWizard { get; private set; }

        public IWebPackSellingWizard WebPackSellingWizard { get; private set; }

        public IMp3PackSellingWizard Mp3PackSellingWizard { get; private set; }

        public IMegaPackSellingWizard MegaPackSellingWizard { get; private set; }

        public IMegaPackSellingWizard MegaPackEverywhereSellingWizard { get; private set; }

        public IFvdSuperSalePackSellingWizard FvdSuperSalePackSellingWizard { get; private set; }

        public IFvcSuperSalePackSellingWizard FvcSuperSalePackSellingWizard { get; private set; }

        /// <summary>
        /// Set only by StartSuperSalePackOneClickToCheckoutSellingWizard, from the fvd factory's
        /// one-click method.
        /// </summary>
        public IOneClickToCheckoutSellingWizard SuperSalePackOneClickToCheckoutSellingWizard { get; private set; }

        public IPackThroughExitOfferSellingWizard GoldPackThroughExitOfferSellingWizard { get; private set; }

        public IAlreadyHaveKeyWizard AlreadyHaveKeyWizard { get; private set; }

        /// <summary>
        /// Private, so the trial wizard is reachable only through the trial events.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
        private IPackThroughExitOfferSellingWizard TrialExitOfferSellingWizard { get; set; }

        public void StartGoldPackSellingWizard(GoldPackPurchaseFormSource source)
        {
            GoldPackSellingWizard = _goldPackSellingWizardFactory.CreateInstance(source);
            // Subscribed before Start, so a completion raised during Start is forwarded too.
            GoldPackSellingWizard.Completed += () => GoldPackSellingWizardCompleted?.Invoke();
            GoldPackSellingWizard.Start();
        }

        public void StartRemoveBrandingPackSellingWizard(RemoveBrandingPackPurchaseFormSource source)
        {
            RemoveBrandingPackSellingWizard = _removeBrandingPackSellingWizardFactory.CreateInstance(source);
            // The forwarded source is the one the wizard reports on completion, not necessarily
            // the source passed to this method.
            RemoveBrandingPackSellingWizard.Completed += completedSource => RemoveBrandingPackSellingWizardCompleted?.Invoke(completedSource);
            RemoveBrandingPackSellingWizard.Start();
        }

        public void StartSubtitlesPackSellingWizard(SubtitlesPackPurchaseFormSource source)
        {
            SubtitlesPackSellingWizard = _subtitlesPackSellingWizardFactory.CreateInstance(source);
            // No completion subscription is made, so the manager raises no event when this wizard
            // finishes.
            SubtitlesPackSellingWizard.Start();
        }

        public void StartSuperSpeedPackSellingWizard()
        {
            SuperSpeedPackSellingWizard = _superSpeedPackSellingWizardFactory.CreateInstance();
            SuperSpeedPackSellingWizard.Completed += () => SuperSpeedPackSellingWizardCompleted?.Invoke();
            SuperSpeedPackSellingWizard.Start();
        }

        public void StartWebPackSellingWizard()
        {
            WebPackSellingWizard = _webPackSellingWizardFactory.CreateInstance();
            WebPackSellingWizard.Start();
        }

        public void StartMp3PackSellingWizard()
        {
            Mp3PackSellingWizard = _mp3PackSellingWizardFactory.CreateInstance();
            Mp3PackSellingWizard.Start();
        }

        public void StartMegaPackSellingWizard(MegaPackPurchaseFormSource source)
        {
            MegaPackSellingWizard = _megaPackSellingWizardFactory.CreateInstance(source);
            MegaPackSellingWizard.Completed += () => MegaPackSellingWizardCompleted?.Invoke();
            MegaPackSellingWizard.Start();
        }

        public void StartMegaPackEverywhereSellingWizard(MegaPackPurchaseFormSource source)
        {
            MegaPackEverywhereSellingWizard = _megaPackEverywhereSellingWizardFactory.CreateInstance(source);
            MegaPackEverywhereSellingWizard.Completed += () => MegaPackEverywhereSellingWizardCompleted?.Invoke();
            MegaPackEverywhereSellingWizard.Start();
        }

        /// <summary>
        /// The fvd factory is used whenever it is present; the fvc one is used only when the fvd
        /// field is null.
        /// </summary>
        public void StartSuperSalePackSellingWizard()
        {
            if (_fvdSuperSalePackSellingWizardFactory != null)
            {
                FvdSuperSalePackSellingWizard = _fvdSuperSalePackSellingWizardFactory.CreateInstance();
                FvdSuperSalePackSellingWizard.Start();
            }
            else
            {
                FvcSuperSalePackSellingWizard = _fvcSuperSalePackSellingWizardFactory.CreateInstance();
                FvcSuperSalePackSellingWizard.Start();
            }
        }

        public void StartSuperSalePackOneClickToCheckoutSellingWizard()
        {
            // Requires the fvd factory. Unlike StartSuperSalePackSellingWizard, there is no
            // fallback to the fvc one.
            SuperSalePackOneClickToCheckoutSellingWizard = _fvdSuperSalePackSellingWizardFactory.CreateOneClickToCheckoutInstance();
            SuperSalePackOneClickToCheckoutSellingWizard.Start();
        }

        public void StartGoldPackThroughExitOfferSellingWizard()
        {
            GoldPackThroughExitOfferSellingWizard = _goldPackThroughExitOfferSellingWizardFactory.CreateInstance();
            GoldPackThroughExitOfferSellingWizard.Completed += () => GoldPackThroughExitOfferSellingWizardCompleted?.Invoke();
            GoldPackThroughExitOfferSellingWizard.Start();
        }

        public void StartAlreadyHaveKeyWizard()
        {
            // Started without a completion subscription, like the subtitles, web and mp3 wizards.
            AlreadyHaveKeyWizard = _alreadyHaveKeyWizardFactory.CreateInstance();
            AlreadyHaveKeyWizard.Start();
        }

        /// <summary>
        /// These events are raised only from lambdas attached in the Start methods. Each start
        /// attaches to the new wizard, and lambdas on earlier wizards stay attached, so an earlier
        /// wizard that completes later still raises the event.
        /// </summary>
        public event Action GoldPackSellingWizardCompleted;

        public event Action<RemoveBrandingPackPurchaseFormSource> RemoveBrandingPackSellingWizardCompleted;

        public event Action SuperSpeedPackSellingWizardCompleted;

        public event Action MegaPackSellingWizardCompleted;

        public event Action MegaPackEverywhereSellingWizardCompleted;

        public event Action GoldPackThroughExitOfferSellingWizardCompleted;

        public event Action<PopularFormatsPurchaseFormSource> PopularFormatsSellingWizardCompleted;

        [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
        public event Action TrialExitOfferSellingWizardCompleted;

        [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
        public void StartTrialExitOfferSellingWizard()
        {
            // Replaces the previous trial wizard. All three of its events are forwarded, and all
            // are attached before Start.
            TrialExitOfferSellingWizard = _trialExitOfferSellingWizardFactory.CreateInstance();
            TrialExitOfferSellingWizard.Completed += () => TrialExitOfferSellingWizardCompleted?.Invoke();
            TrialExitOfferSellingWizard.OfferDeclined += () => TrialExitOfferSellingWizard_OfferDeclined?.Invoke();
            TrialExitOfferSellingWizard.OfferAccepted += () => TrialExitOfferSellingWizard_OfferAccepted?.Invoke();
            TrialExitOfferSellingWizard.Start();
        }

        /// <summary>
        /// Raised when the current or any earlier trial wizard reports that its offer was declined.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
        public event Action TrialExitOfferSellingWizard_OfferDeclined;

        /// <summary>
        /// Raised when the current or any earlier trial wizard reports that its offer was accepted.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(TrialAfterExitOfferSplitTest))]
        public event Action TrialExitOfferSellingWizard_OfferAccepted;
    }
}
