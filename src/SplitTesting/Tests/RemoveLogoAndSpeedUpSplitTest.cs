/*
 * Enabled/Disabled split test with the default treatment: no IDefaultDistribution, so empty or
 * unmatched server weights fall back to weight 1 for each group.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class RemoveLogoAndSpeedUpSplitTest : ISplitTest
    {
        public SplitTestGroup CurrentGroup { get; private set; }
        public string Identifier { get; } = "RemoveLogoAndSpeedUp";
        public string StorageKey { get; } = "removeLogoAndSpeedUp";
        public string PaymentParametersIdentifier { get; } = "RemoveLogoAndSpeedUp";

        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[]
            {Groups.Disabled, Groups.Enabled};

        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;

        /// <summary>
        /// Static instances shared with TestGroups; replacing them with new objects would break the
        /// reference-equality checks.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
        }
    }
}
