/*
 * Split test with Disabled listed first in TestGroups; that order only affects the list given to
 * the croupier, not the validity checks.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class RBlimitedOfferSplitTest : ISplitTest
    {
        public void Init(SplitTestGroup currentGroup)
        {
            CurrentGroup = currentGroup;
        }

        public SplitTestGroup CurrentGroup { get; private set; }
        public string Identifier { get; } = "RBlimitedOffer";
        public string StorageKey { get; } = "rblimitedOffer";
        public string PaymentParametersIdentifier { get; } = "RBlimitedOffer";

        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[]
            {Groups.Disabled, Groups.Enabled};

        /// <summary>
        /// The field order here does not matter, but each name must equal its GroupName and appear
        /// in TestGroups.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
        }
    }
}
