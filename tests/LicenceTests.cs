/*
 * Checks licensing against in-process servers: a refused activation key, the key-entry screen's
 * text for each kind of input, a refused or unreachable key reactivation, the referral page's
 * language, and the removal of a stored key that the server declares invalid. Each test builds its
 * own store, server, pack and service, so no state carries from one test to the next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Analytics;
using Analytics.Events.FVC;
using Common.Tools;
using Common.Tools.HashCalculators;
using Monetization.Packs;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.ViewModels;
using Stubs;
using Xunit;

namespace Tests
{
    public class LicenceTests
    {
        private static ReactivateKeyService CreateReactivateKeyService(Common.Interfaces.IWebClient server, IAnalytics analytics, DravotoDialogShowerConsole dialogs)
        {
            // Composed as ReactivateKeyServiceFactory composes it, with the host's dialog shower and
            // the reactivation server in place of the WPF message box and the network.
            return new ReactivateKeyService(dialogs, new ReactivateKeyApi(server, new FixedEnvironmentProvider(ApplicationEnvironment.Release)),
                new SoftwareHashCalculator(), new ReactivateKeyTextProvider(), analytics);
        }

        [Fact]
        public void RefusedKeyLeavesPackNotInstalledAndNothingStored()
        {
            var store = new LicenseKeyStore();
            var pack = new GoldPack(store, new LicenseServer());
            var activated = false;
            pack.Activated += p => activated = true;

            // The server refuses this key, so activation must leave all three effects untouched:
            // the pack stays uninstalled, the store stays empty and Activated is never raised.
            pack.Activate("ABCD-EFGH-1234");

            Assert.False(pack.IsInstalled);
            Assert.Null(store.Read());
            Assert.False(activated);
        }

        [Fact]
        public void KeyScreenShowsInstructionsForEmptyKeyAndMailAndRefusalForKey()
        {
            var texts = new KeyValidationTextProvider("Thank you");
            var screen = new EnterKeyViewModel(texts, false) { IsVisible = true };
            var server = new LicenseServer();
            var shown = new List<string>();

            // The three inputs cover three cases. An empty field and an e-mail address both keep
            // the instructions text, while a key-shaped value is refused by the server and
            // switches to the unsuccessful-case text.
            foreach (var typed in new[] { "", "someone@example.com", "ABCD-EFGH-1234" })
            {
                screen.Key = typed;
                // Text is read only after the result for the current key has been applied, so each
                // entry of shown pairs one input with the text it produced.
                screen.KeyValidationResult = server.CheckKey(screen.Key, true);
                shown.Add(screen.Text);
            }

            Assert.Equal(new[] { texts.KeyInstructionsText, texts.KeyInstructionsText, texts.UnsuccessfulCaseHandlingInstructionsText }, shown);
            Assert.False(string.IsNullOrEmpty(texts.UnsuccessfulCaseHandlingInstructionsText));
            // After the last, refused key the cross stays visible and Accept stays disabled.
            Assert.True(screen.IsCrossVisible);
            Assert.False(screen.AcceptCommand.CanExecute(null));
        }

        [Fact]
        public void RefusedReactivationSendsFailedEventAndShowsTryAgainDate()
        {
            var analytics = new RecordingAnalytics();
            var dialogs = new DravotoDialogShowerConsole();
            // This server refuses the key and gives a retry date 30 days ahead, which is why the
            // expected date below is today plus 30 days.
            var service = CreateReactivateKeyService(new ReactivationServer(30), analytics, dialogs);

            Assert.False(service.TryReactivateKey("ABCD-EFGH-1234"));

            var text = new ReactivateKeyTextProvider().ReactivationFailedText;
            // The date uses the short date pattern of the current UI culture and is put into
            // ReactivationFailedText with string.Format, so the dialog must match the whole
            // formatted text.
            var date = DateTime.Today.AddDays(30).ToString("d", CultureInfo.CurrentUICulture);
            // A refusal sends exactly one analytics event, and it is the failed-reactivation
            // event.
            Assert.IsType<ReactivateKeyFailedEvent>(Assert.Single(analytics.Events));
            Assert.Equal(string.Format(text, date), dialogs.LastMessage);
            Assert.Contains(date, dialogs.LastMessage);
        }

        [Fact]
        public void ReferralPageFollowsUiLanguage()
        {
            var browser = new UrlOpenerConsole();

            // The language part of the path comes from the culture: de-DE gives de, but ja-JP
            // gives jp and not the culture's ja code.
            new ReferralSystemService(browser, new CultureInfo("de-DE")).NavigateToReferralPage();
            Assert.Equal("https://www.vendor.example/de/refer_friend/", browser.LastUrl.AbsoluteUri);

            new ReferralSystemService(browser, new CultureInfo("ja-JP")).NavigateToReferralPage();
            Assert.Equal("https://www.vendor.example/jp/refer_friend/", browser.LastUrl.AbsoluteUri);
        }

        [Fact]
        public void LicenseInvalidDeletesStoredKey()
        {
            var store = new LicenseKeyStore("ABCD-EFGH-1234");
            var server = new LicenseServer();
            var pack = new GoldPack(store, server);

            // A stored key on its own does not install the pack, and building the pack leaves the
            // store unchanged until the server has checked the key.
            Assert.False(pack.IsInstalled);
            Assert.Equal("ABCD-EFGH-1234", store.Read());

            // The host's full check of the stored key: the server refuses it and says so.
            server.CheckKey(store.Read());

            // The refusal alone must empty the store the pack was built on, without any call on
            // the pack.
            Assert.Null(store.Read());
        }

        [Fact]
        public void UnreachableReactivationServerGivesFalseWithoutDialog()
        {
            var analytics = new RecordingAnalytics();
            var dialogs = new DravotoDialogShowerConsole();
            // The real HTTP client: the reactivation host cannot be reached from here.
            var service = CreateReactivateKeyService(new WebClient(), analytics, dialogs);

            // A transport failure returns a plain false, with no dialog and no analytics event,
            // unlike the refusal above.
            Assert.False(service.TryReactivateKey("ABCD-EFGH-1234"));

            Assert.Null(dialogs.LastMessage);
            Assert.Empty(analytics.Events);
        }
    }
}
