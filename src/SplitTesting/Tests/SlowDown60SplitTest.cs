/*
 * Two-group split test resolved by the generic path, with its choice persisted under slowDown60
 * and reused while the name still matches.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class SlowDown60SplitTest : ISplitTest
    {
        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;

        public SplitTestGroup CurrentGroup { get; private set; }

        public string Identifier { get; } = "SlowDown60";
        public string StorageKey { get; } = "slowDown60";
        public string PaymentParametersIdentifier { get; } = "SlowDown60";

        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[]
            {Groups.Disabled, Groups.Enabled};

        /// <summary>
        /// Every public static field here must hold a group of the same name and be listed in
        /// TestGroups.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
        }
    }
}
