/*
 * Tests the Google Analytics senders against an in-memory collect endpoint. Each test builds a
 * GoogleAnalyticsSender over an HttpClient whose handler is the shared _collect recorder, either
 * alone or inside an AnalyticsDispatcher. It then sends events and calls HandleApplicationShutdown
 * before its final checks, which read the decoded form fields of the recorded hits. Hits are split
 * by tracking id: those under SeamlessTrackingId count as seamless copies and every other hit
 * counts as the sender's own. One test repeats its sends in a second application domain with
 * another configuration file and compares the categories the two domains send.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.FVD;
using Analytics.Google;
using Common.App;
using Stubs;
using Xunit;

namespace Tests
{
    public class AnalyticsTests
    {
        /// <summary>
        /// OwnHits and SeamlessHits split hits on this value; every recorded hit must carry a "tid"
        /// field, or their indexer throws KeyNotFoundException.
        /// </summary>
        private const string SeamlessTrackingId = "UA-00000000-59";

        /// <summary>
        /// xUnit creates a new test-class instance for each test, so each test starts with an empty
        /// recorder and sees no hits from other tests.
        /// </summary>
        private readonly GoogleAnalyticsCollectHandler _collect = new GoogleAnalyticsCollectHandler();

        /// <summary>
        /// With a null seamless id the two-argument constructor is used, so the sender starts with
        /// no seamless id, which the test on late seamless ids relies on.
        /// </summary>
        private GoogleAnalyticsSender CreateSender(string seamlessClientId = "seamless-id")
        {
            var httpClient = new HttpClient(_collect);
            return seamlessClientId == null
                ? new GoogleAnalyticsSender(httpClient, "client-id")
                : new GoogleAnalyticsSender(httpClient, "client-id", seamlessClientId);
        }

        /// <summary>
        /// Hits returns a copy taken under the recorder's lock, so these filters can be polled
        /// repeatedly while hits are still arriving, as SpinUntil does.
        /// </summary>
        private List<IReadOnlyDictionary<string, string>> OwnHits() => _collect.Hits.Where(h => h["tid"] != SeamlessTrackingId).ToList();

        private List<IReadOnlyDictionary<string, string>> SeamlessHits() => _collect.Hits.Where(h => h["tid"] == SeamlessTrackingId).ToList();

        [Fact]
        public void EventHandedToTheHubReachesGoogleAnalyticsUnderItsOwnIdAndAsSeamlessCopy()
        {
            var hub = new AnalyticsDispatcher(new[] { CreateSender() });

            hub.HandleEvent(new DefaultPaypalPaymentLinkGeneratedEvent());
            hub.HandleApplicationShutdown();

            // Assert.Single both checks that exactly one hit of each kind arrived and returns it;
            // the tuple then checks protocol version, hit type, tracking id, client id, category,
            // action and label in one comparison.
            var own = Assert.Single(OwnHits());
            var seamless = Assert.Single(SeamlessHits());
            Assert.Equal(("1", "event", "UA-00000000-10", "client-id", "DDL", "default_link", "paypal"),
                (own["v"], own["t"], own["tid"], own["cid"], own["ec"], own["ea"], own["el"]));
            Assert.Equal(("seamless-id", "DDL", "default_link", "paypal"), (seamless["cid"], seamless["ec"], seamless["ea"], seamless["el"]));
        }

        [Fact]
        public void WizardSessionEventIsSentOncePerSession()
        {
            var sender = CreateSender();
            var session = Guid.NewGuid();

            // Two events in one session and one in a fresh session are expected to produce two
            // hits, so the repeat within a session must be dropped.
            sender.Send(new GoldPackShowWizardEvent(session));
            sender.Send(new GoldPackShowWizardEvent(session));
            sender.Send(new GoldPackShowWizardEvent(Guid.NewGuid()));
            sender.HandleApplicationShutdown();

            Assert.Equal(2, OwnHits().Count(h => h["ea"] == "show_gold_purchase_form"));
        }

        [Fact]
        public void SeamlessCopiesWaitForTheSeamlessIdAndThenGoOutInOrder()
        {
            var sender = CreateSender(seamlessClientId: null);

            // With no seamless id yet, the copies of these three events must be held back: none
            // may reach the endpoint even after shutdown.
            sender.Send(new ReactivateKeyShowEvent());
            sender.Send(new ReactivateKeySuccessEvent());
            sender.Send(new ReactivateKeyFailedEvent());
            sender.HandleApplicationShutdown();
            Assert.Empty(SeamlessHits());

            sender.SeamlessClientId = "late-id";

            // The test does not expect the held copies to go out inside the setter; it polls for
            // up to ten seconds. It then requires them in send order, each carrying the late id.
            Assert.True(SpinWait.SpinUntil(() => SeamlessHits().Count == 3, TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { "show_button", "show_success", "show_fail" }, SeamlessHits().Select(h => h["ea"]));
            Assert.All(SeamlessHits(), h => Assert.Equal("late-id", h["cid"]));
        }

        [Fact]
        public void DelayedEventIsSentAtShutdownOnlyIfItStillNeedsToBe()
        {
            var hub = new AnalyticsDispatcher(new[] { CreateSender() });
            var shown = new MegaPackAdvertisingShow();
            var notShown = new MegaPackAdvertisingShow();

            // Neither delayed event may be sent on arrival; Assert.Empty covers all hits, own and
            // seamless. Only the instance whose NeedToSend is set before shutdown is expected, and
            // the test asserts that shutdown sends it.
            hub.HandleEvent(shown);
            hub.HandleEvent(notShown);
            Assert.Empty(_collect.Hits);

            shown.NeedToSend = true;
            hub.HandleApplicationShutdown();

            var hit = Assert.Single(OwnHits());
            Assert.Equal(("Mega Pack", "show_banner"), (hit["ec"], hit["ea"]));
        }

        [Fact]
        public void UnmatchedEventIsNotHandledAndSendsNothing()
        {
            var sender = CreateSender();

            // Send returns false for an event the sender has no mapping for, and no hit may follow
            // even at shutdown.
            Assert.False(sender.Send(new ShowPackOfferEvent("Gold Pack")));
            sender.HandleApplicationShutdown();

            Assert.Empty(_collect.Hits);
        }

        [Fact]
        public void LaunchEventCarriesAppNameVersionAndSessionStartButItsSeamlessCopyDoesNot()
        {
            var sender = CreateSender();

            sender.Send(new FvdApplicationLaunchEvent("FVD", "1.2"));
            sender.HandleApplicationShutdown();

            var own = Assert.Single(OwnHits());
            // The own hit must carry name and version as custom dimensions cd1 and cd2 and the
            // session control "start". The seamless copy may have no cd key and no sc field.
            Assert.Equal(("FVD", "1.2", "start", "Start"), (own["cd1"], own["cd2"], own["sc"], own["ea"]));
            Assert.DoesNotContain(Assert.Single(SeamlessHits()).Keys, key => key.StartsWith("cd") || key == "sc");
        }

        [Fact]
        public void FreeBuildToggleSwitchesTheLaunchAndDownloadCategories()
        {
            var configFile = Path.GetTempFileName();
            // The configuration holds only the appSettings toggle; the new domain shares the
            // current base directory so that the same assemblies load there.
            File.WriteAllText(configFile, "<configuration><appSettings><add key=\"FreeFvdConfigToggle\" value=\"true\" /></appSettings></configuration>");
            var freeBuild = AppDomain.CreateDomain("FreeBuild", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
            try
            {
                SendLaunchAndDownload();
                // DoCallBack runs a static method, so no test instance has to cross domains.
                // Results come back through SetData and GetData as string arrays, because each
                // domain has its own objects. The "_free" suffix is expected only in the domain
                // with the toggle on.
                freeBuild.DoCallBack(SendLaunchAndDownload);

                Assert.Equal(new[] { "Launch", "Download" }, AppDomain.CurrentDomain.GetData(nameof(SendLaunchAndDownload)));
                Assert.Equal(new[] { "Launch_free", "Download_free" }, freeBuild.GetData(nameof(SendLaunchAndDownload)));
            }
            finally
            {
                // Runs even when an assertion fails, so the domain and the temporary file never
                // outlive the test.
                AppDomain.Unload(freeBuild);
                File.Delete(configFile);
            }
        }

        /// <summary>
        /// Runs in the application domain whose configuration file holds the host's appSettings;
        /// leaves there the categories of the hits sent under the sender's own tracking id.
        /// </summary>
        private static void SendLaunchAndDownload()
        {
            var test = new AnalyticsTests();
            var sender = test.CreateSender();
            sender.Send(new FvdApplicationLaunchEvent("FVD", "1.2"));
            sender.Send(new MaxDownloadsCountAtSameTimeEvent(3));
            sender.HandleApplicationShutdown();
            AppDomain.CurrentDomain.SetData(nameof(SendLaunchAndDownload), test.OwnHits().Select(h => h["ec"]).ToArray());
        }

        [Fact]
        public void ThrowingSenderStopsNeitherTheOtherSendersNorTheCaller()
        {
            var recorder = new RecordingSender();
            // ThrowingSender comes first, so the later senders are reached only if the dispatcher
            // keeps going after an exception. Neither hub call may throw.
            var hub = new AnalyticsDispatcher(new IAnalyticsSender[] { new ThrowingSender(), CreateSender(), recorder });
            var exitOfferEvent = new ExitOfferEventsFactory(App.Fac).CreateKingLevelOpenedEvent();

            hub.HandleEvent(exitOfferEvent);
            hub.HandleApplicationShutdown();

            Assert.Same(exitOfferEvent, Assert.Single(recorder.Events));
            Assert.True(recorder.WasShutDown);
            // The audio converter's exit offer goes to its own tracking id.
            var hit = Assert.Single(OwnHits());
            Assert.Equal(("UA-00000000-51", "Exit Popup", "exit_popup_show"), (hit["tid"], hit["ec"], hit["ea"]));
        }

        private class ThrowingSender : IAnalyticsSender
        {
            public bool Send(IEvent e) => throw new NotSupportedException();
        }

        /// <summary>
        /// Implements IApplicationShutdownHandler as well, so WasShutDown shows whether the
        /// dispatcher forwards shutdown to senders that handle it.
        /// </summary>
        private class RecordingSender : IAnalyticsSender, IApplicationShutdownHandler
        {
            public List<IEvent> Events { get; } = new List<IEvent>();

            public bool WasShutDown { get; private set; }

            public bool Send(IEvent e)
            {
                Events.Add(e);
                return true;
            }

            public void HandleApplicationShutdown() => WasShutDown = true;
        }
    }
}
