/*
 * Disabled/Enabled split test; its assigned group is saved under subscriptionWithoutPayPal after
 * every initialization, forced ones included.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class SubscriptionWithoutPayPalSplitTest : ISplitTest
    {
        public SplitTestGroup CurrentGroup { get; private set; }
        public string Identifier { get; } = "SubscriptionWithoutPayPal";
        public string StorageKey { get; } = "subscriptionWithoutPayPal";
        public string PaymentParametersIdentifier { get; } = "SubscriptionWithoutPayPal";

        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[]
            {Groups.Disabled, Groups.Enabled};

        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;

        /// <summary>
        /// A stored value that matches neither field name leads to a fresh roll instead of an
        /// error.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
        }
    }
}
