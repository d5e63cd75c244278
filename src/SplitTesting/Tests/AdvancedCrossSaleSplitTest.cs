/*
 * Split test with Enabled and Disabled groups; it has no IDefaultDistribution, so when the server
 * sends no matching weights each group gets weight 1.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class AdvancedCrossSaleSplitTest : ISplitTest
    {
        public SplitTestGroup CurrentGroup { get; private set; }
        public string Identifier { get; } = "AdvancedCrossSale";
        public string StorageKey { get; } = "advancedCrossSale";
        public string PaymentParametersIdentifier { get; } = "AdvancedCrossSale";
        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[] { Groups.Enabled, Groups.Disabled };

        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;

        /// <summary>
        /// TestGroups holds these same instances, which the service's reference-equality checks
        /// require.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }
    }
}
