/*
 * Tests SplitTestingService: tests are registered with AddSplitTest, Initialize chooses one group
 * for each, and GetSplitTest returns the registered instance. Each service is built by Service
 * from a JSON server reply, a settings storage, a FixedRandom that makes every roll a known
 * number, and a registry location unique to this run. The cases cover how a group is chosen (a
 * forced variant beats a stored value, a stored value avoids a roll, and otherwise a weighted roll
 * decides), how unknown names and zero weights are handled, a group read from the registry, and
 * the exceptions for using the service out of order.
 */
using System;
using System.Collections.Generic;
using Common.Tools;
using SplitTesting;
using SplitTesting.Tests;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SplitTestingTests
    {
        /// <summary>
        /// Returns the fixed value clamped to the top of the requested range:
        /// FixedRandom(49).Next(10) gives 9, while FixedRandom(2).Next(10) gives 2.
        /// </summary>
        private class FixedRandom : IRandom
        {
            private readonly int _value;
            public FixedRandom(int value) { _value = value; }
            public int Next(int maxValue) => Math.Min(_value, maxValue - 1);
        }

        /// <summary>
        /// Declares no groups at all, and AddSplitTest rejects it at once.
        /// </summary>
        private class NoGroupsTest : ISplitTest
        {
            public void Init(SplitTestGroup currentGroup) { }
            public string Identifier => "NoGroups";
            public string StorageKey => "noGroups";
            public string PaymentParametersIdentifier => "NoGroups";
            public SplitTestGroup CurrentGroup => null;
            public IEnumerable<SplitTestGroup> TestGroups => new SplitTestGroup[0];
        }

        /// <summary>
        /// Its identifier holds a space and an exclamation mark; registration accepts it, but
        /// Initialize throws.
        /// </summary>
        private class BadIdentifierTest : ISplitTest
        {
            public void Init(SplitTestGroup currentGroup) { }
            public string Identifier => "Bad Identifier!";
            public string StorageKey => "bad";
            public string PaymentParametersIdentifier => "Bad";
            public SplitTestGroup CurrentGroup => null;
            public IEnumerable<SplitTestGroup> TestGroups => new[] { Groups.One };
            public class Groups { public static SplitTestGroup One = new SplitTestGroup("One"); }
        }

        /// <summary>
        /// Each run writes under a fresh subkey (the "N" format gives the Guid as 32 hex digits),
        /// so values left by earlier runs are never read.
        /// </summary>
        private static readonly string RegistryKey = @"Software\MonetizationTests\" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Storage is optional so that tests which inspect saved groups can pass their own; random
        /// is the value every roll returns.
        /// </summary>
        private static SplitTestingService Service(string distributions, SettingsVariantStorage storage = null, int random = 0)
        {
            return new SplitTestingService(storage ?? new SettingsVariantStorage(), new RemoteExperimentsServer(distributions), new FixedRandom(random), new Regedit(RegistryKey));
        }

        [Fact]
        public void HostRegistersTestsAndEveryTestGetsOneSavedGroup()
        {
            var storage = new SettingsVariantStorage();
            // Disabled carries all the weight, 5 against 0, so the roll of 0 must land on it.
            var service = Service("[{\"Name\":\"MegaPackEverywhere\",\"VariantModels\":[{\"Name\":\"Enabled\",\"Weight\":0},{\"Name\":\"Disabled\",\"Weight\":5}]}]", storage);
            var rolled = new List<string>();
            var initialized = new List<string>();
            service.SplitTestRolledFirstTime += t => rolled.Add(t.Identifier);
            service.SplitTestInitialized += t => initialized.Add(t.Identifier);
            service.AddSplitTest<MegaPackEverywhereSplitTest>();
            // AdvancedCrossSale has no entry in the server reply, yet it still gets a saved group,
            // as the storage check below shows.
            service.AddSplitTest<AdvancedCrossSaleSplitTest>();
            service.Initialize();
            SplitTests.Clear();
            SplitTests.InitWith(service);

            Assert.Same(MegaPackEverywhereSplitTest.Groups.Disabled, SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>());
            // The group is saved by name under the test's storage key, "megaPackEverywhere".
            Assert.Equal("Disabled", storage.Load("megaPackEverywhere"));
            Assert.True(storage.ValueExists(service.GetSplitTest<AdvancedCrossSaleSplitTest>().StorageKey));
            Assert.True(service.WasAdded<AdvancedCrossSaleSplitTest>());
            // After Initialize, asking for a test that was never added throws ArgumentException,
            // while WasAdded just answers false.
            Assert.False(service.WasAdded<DynamicPriceSplitTest>());
            Assert.Throws<ArgumentException>(() => service.GetSplitTest<DynamicPriceSplitTest>());
            // Both the first-roll and the initialized events fire once per test, in registration
            // order.
            Assert.Equal(new[] { "MegaPackEverywhere", "AdvancedCrossSale" }, rolled);
            Assert.Equal(rolled, initialized);
            // Cleared again so the static registry does not carry this service into later tests.
            SplitTests.Clear();
        }

        [Fact]
        public void ForcedGroupWinsOverStorageAndRaisesFinished()
        {
            var storage = new SettingsVariantStorage();
            // This stored Enabled is overridden by the forced Disabled, which then replaces it in
            // storage and raises SplitTestFinished with the test.
            storage.Save("trialAfterExitOffer", "Enabled");
            var service = Service("[{\"Name\":\"TrialAfterExitOffer\",\"ForcedVariantName\":\"Disabled\"}]", storage);
            ISplitTest finished = null;
            service.SplitTestFinished += t => finished = t;
            service.AddSplitTest<TrialAfterExitOfferSplitTest>();
            service.Initialize();

            Assert.Same(TrialAfterExitOfferSplitTest.Groups.Disabled, service.GetSplitTest<TrialAfterExitOfferSplitTest>().CurrentGroup);
            Assert.Same(service.GetSplitTest<TrialAfterExitOfferSplitTest>(), finished);
            Assert.Equal("Disabled", storage.Load("trialAfterExitOffer"));
        }

        [Fact]
        public void StoredGroupIsLoadedWithoutRollAndUnknownForcedOrStoredNameIsIgnored()
        {
            var storage = new SettingsVariantStorage();
            storage.Save("dynamicPrice", "VariantC");
            // A stored group that the test no longer declares counts as none: the test rolls again.
            storage.Save("megaPackEverywhere", "Removed");
            // VariantZ is not a DynamicPrice group, so the forced name is dropped and the stored
            // VariantC is used without a roll.
            var service = Service("[{\"Name\":\"DynamicPrice\",\"ForcedVariantName\":\"VariantZ\"}]", storage);
            var rolled = new List<string>();
            service.SplitTestRolledFirstTime += t => rolled.Add(t.Identifier);
            service.AddSplitTest<DynamicPriceSplitTest>();
            service.AddSplitTest<MegaPackEverywhereSplitTest>();
            service.Initialize();

            Assert.Same(DynamicPriceSplitTest.Groups.VariantC, service.GetSplitTest<DynamicPriceSplitTest>().CurrentGroup);
            Assert.Equal("VariantC", storage.Load("dynamicPrice"));
            // Only MegaPackEverywhere rolls; with a roll of 0 and no server weights it lands on
            // Enabled and saves that name.
            Assert.Same(MegaPackEverywhereSplitTest.Groups.Enabled, service.GetSplitTest<MegaPackEverywhereSplitTest>().CurrentGroup);
            Assert.Equal(new[] { "MegaPackEverywhere" }, rolled);
            Assert.Equal("Enabled", storage.Load("megaPackEverywhere"));
        }

        [Fact]
        public void RollFollowsServerWeightsAndIgnoresUnknownVariants()
        {
            // Unknown is not a DynamicPrice group, so its weight of 100 is dropped, leaving
            // VariantB at 3 and VariantE at 7, 10 in all; rolls 0 to 2 fall in VariantB and 3 to 9
            // in VariantE, and the three asserts check both sides of that edge and the top.
            const string weights = "[{\"Name\":\"DynamicPrice\",\"VariantModels\":[{\"Name\":\"Unknown\",\"Weight\":100},{\"Name\":\"VariantB\",\"Weight\":3},{\"Name\":\"VariantE\",\"Weight\":7}]}]";
            SplitTestGroup Roll(int random)
            {
                // Each call builds a new service and storage, so only the roll value differs
                // between calls.
                var service = Service(weights, random: random);
                service.AddSplitTest<DynamicPriceSplitTest>();
                service.Initialize();
                return service.GetSplitTest<DynamicPriceSplitTest>().CurrentGroup;
            }

            Assert.Same(DynamicPriceSplitTest.Groups.VariantB, Roll(2));
            Assert.Same(DynamicPriceSplitTest.Groups.VariantE, Roll(3));
            Assert.Same(DynamicPriceSplitTest.Groups.VariantE, Roll(9));
        }

        [Fact]
        public void MissingOrZeroWeightsFallBackToDefaultDistribution()
        {
            // Variants whose weights are all zero count as no distribution; with a roll of 7 the
            // default distribution yields VariantH.
            var dynamicPrice = Service("[{\"Name\":\"DynamicPrice\",\"VariantModels\":[{\"Name\":\"VariantA\",\"Weight\":0},{\"Name\":\"VariantB\",\"Weight\":0}]}]", random: 7);
            dynamicPrice.AddSplitTest<DynamicPriceSplitTest>();
            dynamicPrice.Initialize();
            Assert.Same(DynamicPriceSplitTest.Groups.VariantH, dynamicPrice.GetSplitTest<DynamicPriceSplitTest>().CurrentGroup);

            // 50/50 default: a roll of 49 lands in the first half.
            var player = Service("[]", random: 49);
            player.AddSplitTest<AssociationPlayerSplitTest>();
            player.Initialize();
            Assert.Same(AssociationPlayerSplitTest.Groups.Enabled, player.GetSplitTest<AssociationPlayerSplitTest>().CurrentGroup);
        }

        [Fact]
        public void RemoveAssociationsComesFromTheRegistry()
        {
            // The value is written into this run's subkey before the service is built, and the
            // empty server reply leaves the registry as the only source for this group.
            using (var session = new Regedit(RegistryKey).OpenSession())
            {
                session.SetValue("RemoveAssociations", "Enabled");
            }
            var service = Service("[]");
            service.AddSplitTest<RemoveAssociationsSplitTest>();
            service.Initialize();

            Assert.Same(RemoveAssociationsSplitTest.Groups.Enabled, service.GetSplitTest<RemoveAssociationsSplitTest>().CurrentGroup);
        }

        [Fact]
        public void RegistrationRulesThrow()
        {
            var service = Service("[]");
            // Before Initialize, GetSplitTest throws InvalidOperationException even for a type
            // never added, unlike the ArgumentException after Initialize; Assert.Throws matches
            // the exact type, so the checks below require a plain Exception.
            Assert.Throws<InvalidOperationException>(() => service.GetSplitTest<DynamicPriceSplitTest>());
            Assert.Throws<Exception>(() => service.AddSplitTest<NoGroupsTest>());

            // Registering the bad identifier succeeds; the character check runs in Initialize,
            // whose message contains "bad characters".
            service.AddSplitTest<BadIdentifierTest>();
            Assert.Contains("bad characters", Assert.Throws<Exception>(() => service.Initialize()).Message);

            var initialized = Service("[]");
            // Initialize succeeds with no tests registered; once it has run, neither AddSplitTest
            // nor a second Initialize is allowed.
            initialized.Initialize();
            Assert.Throws<InvalidOperationException>(() => initialized.AddSplitTest<DynamicPriceSplitTest>());
            Assert.Throws<InvalidOperationException>(() => initialized.Initialize());
        }
    }
}
