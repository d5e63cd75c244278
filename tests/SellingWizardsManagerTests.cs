/*
 * Exercises SellingWizardsManager through the Composition host: each test starts wizards, drives
 * their views through the host's navigator, and checks which wizard object the manager keeps and
 * which completion callbacks fire, in what order. The constructor resets the static SplitTests
 * registry with a service whose MegaPackEverywhere test is forced to Disabled by the server reply,
 * so the manager always sees one fixed group. Close runs the CloseCommand of whatever view model
 * the navigator currently shows; that is how a started wizard is finished before the next one
 * starts. xUnit builds a new instance for each test, so _host and _completed start empty every
 * time.
 */
using System.Collections.Generic;
using Example;
using Monetization.Services;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.ExitOffer;
using Monetization.Wizards.Gold;
using Monetization.Wizards.Mega;
using Monetization.Wizards.RemoveBranding;
using Monetization.Wizards.SuperSale;
using SplitTesting;
using SplitTesting.Tests;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The host's entry: each Start method creates its family's wizard, keeps it and passes its
    /// completion on.
    /// </summary>
    [Collection("SplitTests")]
    public class SellingWizardsManagerTests
    {
        /// <summary>
        /// The host is built with its discount offer turned off, and the tests below rely on a
        /// single Close to finish each pack wizard.
        /// </summary>
        private readonly Composition _host = new Composition { ShowDiscountOffer = false };
        /// <summary>
        /// Completion callbacks append labels here in the order they are raised, so comparing whole
        /// arrays checks order as well as count.
        /// </summary>
        private readonly List<string> _completed = new List<string>();

        public SellingWizardsManagerTests()
        {
            // Forcing the variant in the server reply makes the group independent of the random
            // roll and of any value stored earlier.
            var service = new SplitTestingService(new SettingsVariantStorage(),
                new RemoteExperimentsServer("[{\"Name\":\"MegaPackEverywhere\",\"ForcedVariantName\":\"Disabled\"}]"), new Common.Tools.Random());
            service.AddSplitTest<MegaPackEverywhereSplitTest>();
            service.Initialize();
            // SplitTests is static, so clearing it first drops a service left by another test
            // before InitWith installs this one.
            SplitTests.Clear();
            SplitTests.InitWith(service);
        }

        /// <summary>
        /// FindCommand looks the command up by name on the navigator's current view model, and
        /// executing it with a null parameter ends the running wizard.
        /// </summary>
        private void Close() => ConsoleNavigator.FindCommand(_host.Navigator.Current, "CloseCommand").Execute(null);

        [Fact]
        public void PackWizardsStartKeepTheirWizardAndPassCompletionOn()
        {
            var manager = _host.Manager();
            manager.GoldPackSellingWizardCompleted += () => _completed.Add("Gold");
            // The Remove Branding event carries the purchase source, so its label records it;
            // concatenation turns the enum value into its name, "FromMenu".
            manager.RemoveBrandingPackSellingWizardCompleted += source => _completed.Add("RemoveBranding " + source);
            manager.MegaPackSellingWizardCompleted += () => _completed.Add("Mega");
            manager.MegaPackEverywhereSellingWizardCompleted += () => _completed.Add("MegaEverywhere");

            manager.StartGoldPackSellingWizard(GoldPackPurchaseFormSource.FromMenu);
            Assert.IsType<GoldPackSellingWizard>(manager.GoldPackSellingWizard);
            // Starting the Gold wizard puts a PackStateViewModel on top of the navigator, which is
            // what Close then acts on.
            Assert.IsType<PackStateViewModel>(_host.Navigator.Current);
            Close();
            manager.StartRemoveBrandingPackSellingWizard(RemoveBrandingPackPurchaseFormSource.FromMenu);
            Close();
            manager.StartMegaPackSellingWizard(MegaPackPurchaseFormSource.FromMenu);
            Close();
            manager.StartMegaPackEverywhereSellingWizard(MegaPackPurchaseFormSource.FromMenu);
            Close();

            // Both Mega wizards are checked after being closed, because the manager keeps its
            // reference to a wizard once it has completed.
            Assert.IsType<MegaPackSellingWizard>(manager.MegaPackSellingWizard);
            Assert.IsType<MegaPackEverywhereSellingWizard>(manager.MegaPackEverywhereSellingWizard);
            Assert.Equal(new[] { "Gold", "RemoveBranding FromMenu", "Mega", "MegaEverywhere" }, _completed);
        }

        [Fact]
        public void SuperSaleUsesTheFactoryItWasGiven()
        {
            var fvd = _host.Manager();
            fvd.StartSuperSalePackSellingWizard();
            // The default factory yields the Fvd wizard and leaves the Fvc property null; passing
            // fvcSuperSale: true below reverses which of the two is set.
            Assert.IsType<FvdSuperSalePackSellingWizard>(fvd.FvdSuperSalePackSellingWizard);
            Assert.Null(fvd.FvcSuperSalePackSellingWizard);
            fvd.StartSuperSalePackOneClickToCheckoutSellingWizard();
            // The one-click checkout wizard is kept in its own property, apart from the two super
            // sale ones.
            Assert.IsType<OneClickToCheckoutSellingWizard>(fvd.SuperSalePackOneClickToCheckoutSellingWizard);

            var fvc = _host.Manager(fvcSuperSale: true);
            fvc.StartSuperSalePackSellingWizard();
            Assert.IsType<FvcSuperSalePackSellingWizard>(fvc.FvcSuperSalePackSellingWizard);
            Assert.Null(fvc.FvdSuperSalePackSellingWizard);
        }

        [Fact]
        public void ExitOfferAndKeyWindowStartAndKeepTheirWizard()
        {
            var manager = _host.Manager();

            manager.StartGoldPackThroughExitOfferSellingWizard();
            Assert.IsType<FvdPackThroughExitOfferSellingWizard>(manager.GoldPackThroughExitOfferSellingWizard);
            // The exit offer wizard is closed before the key window starts, so the navigator's top
            // view afterwards belongs to AlreadyHaveKeyWizard.
            Close();
            manager.StartAlreadyHaveKeyWizard();
            Assert.IsType<AlreadyHaveKeyWizard>(manager.AlreadyHaveKeyWizard);
            Assert.IsType<AlreadyHaveKeyViewModel>(_host.Navigator.Current);
        }

        [Fact]
        public void TrialExitOfferPassesDeclineAndAcceptOn()
        {
            // The trial factory builds a WPF text provider, so the King level exit offer stands in
            // for it: the manager only relays the events of whatever exit offer it is given.
            var manager = new SellingWizardsManager(null, null, null, null, null, null, null, null, null, null, null, null, _host.FvdExitOffer());
            manager.TrialExitOfferSellingWizard_OfferDeclined += () => _completed.Add("Declined");
            manager.TrialExitOfferSellingWizard_OfferAccepted += () => _completed.Add("Accepted");

            // The same manager starts the trial exit offer twice: closing the first run raises
            // OfferDeclined, and paying by card in the second raises OfferAccepted.
            manager.StartTrialExitOfferSellingWizard();
            Close();
            manager.StartTrialExitOfferSellingWizard();
            ConsoleNavigator.FindCommand(_host.Navigator.Current, "PayWithCardCommand").Execute(null);

            Assert.Equal(new[] { "Declined", "Accepted" }, _completed);
        }
    }
}
