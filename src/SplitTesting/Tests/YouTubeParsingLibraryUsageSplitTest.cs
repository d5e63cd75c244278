/*
 * Two-group split test; like the others, it keeps the group the service passes to Init and exposes
 * it through CurrentGroup for SplitTests lookups.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class YouTubeParsingLibraryUsageSplitTest : ISplitTest
    {
        public SplitTestGroup CurrentGroup { get; private set; }

        public void Init(SplitTestGroup currentGroup)
        {
            CurrentGroup = currentGroup;
        }

        public string Identifier { get; } = "YouTubeParsingLibraryUsage";
        public string StorageKey { get; } = "youTubeParsingLibraryUsage";
        public string PaymentParametersIdentifier { get; } = "YouTubeParsingLibraryUsage";

        /// <summary>
        /// Must contain both Groups fields, or Initialize throws; the order is the list given to
        /// the croupier.
        /// </summary>
        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[]
        {
            Groups.Enabled,
            Groups.Disabled
        };

        /// <summary>
        /// Field names match the stored names, so a group saved on one run resolves to the same
        /// instance on the next.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }
    }
}
