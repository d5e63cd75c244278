/*
 * Two-group split test using the generic path: forced variant, stored name under
 * megaPackEverywhere, or a roll with server weights or an even split.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class MegaPackEverywhereSplitTest : ISplitTest
    {
        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;

        public SplitTestGroup CurrentGroup { get; private set; }
        public string Identifier { get; } = "MegaPackEverywhere";
        public string StorageKey { get; } = "megaPackEverywhere";
        public string PaymentParametersIdentifier { get; } = "MegaPackEverywhere";

        /// <summary>
        /// Both entries reference the Groups fields, so stored names and forced names resolve to
        /// these instances.
        /// </summary>
        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[]
            {Groups.Enabled, Groups.Disabled};

        public class Groups
        {
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }
    }
}
