/*
 * Enabled/Disabled split test; the server can force either group by name, overriding any stored
 * choice, and without any match the weights fall back to an even split.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class TrialAfterExitOfferSplitTest : ISplitTest
    {
        public SplitTestGroup CurrentGroup { get; private set; }

        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;

        public string Identifier { get; } = "TrialAfterExitOffer";
        public string StorageKey { get; } = "trialAfterExitOffer";
        public string PaymentParametersIdentifier { get; } = "TrialAfterExitOffer";

        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[] { Groups.Enabled, Groups.Disabled };

        /// <summary>
        /// These instances are what Init receives and what TestGroups lists.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");

            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }
    }
}
