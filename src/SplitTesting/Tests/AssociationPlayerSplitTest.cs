/*
 * Two-group split test that supplies default weights of 50 and 50, used instead of the generic
 * 1-to-1 split when the server sends no matching variants.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class AssociationPlayerSplitTest : ISplitTest, IDefaultDistribution
    {
        public SplitTestGroup CurrentGroup { get; private set; }
        public string Identifier { get; } = "AssociationPlayer";
        public string StorageKey { get; } = "associationPlayer";
        public string PaymentParametersIdentifier { get; } = "AssociationPlayer";
        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[] { Groups.Enabled, Groups.Disabled };
        /// <summary>
        /// Keys must be the Groups instances themselves, because dictionary lookups on
        /// SplitTestGroup compare by reference.
        /// </summary>
        public Dictionary<SplitTestGroup, int> DefaultDistribution { get;} = new Dictionary<SplitTestGroup, int>()
        {
            { Groups.Enabled, 50},
            { Groups.Disabled, 50}
        };

        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;

        public class Groups
        {
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }
    }
}
