/*
 * Split test whose rolled group is never weighted: without a forced or stored group, the service
 * reads it through _regedit, and any unmatched value gives Disabled.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class RemoveAssociationsSplitTest : ISplitTest
    {
        public SplitTestGroup CurrentGroup { get; private set; }
        public string Identifier { get; } = "RemoveAssociations";
        public string StorageKey { get; } = "removeAssociations";
        public string PaymentParametersIdentifier { get; } = "RemoveAssociations";

        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[] { Groups.Enabled, Groups.Disabled };

        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;

        /// <summary>
        /// The service compares the read value with Enabled.GroupName, so renaming this group
        /// changes which users get Enabled.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }
    }
}
