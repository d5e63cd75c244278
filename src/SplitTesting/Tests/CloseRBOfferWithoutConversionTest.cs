/*
 * Enabled/Disabled split test; its group comes from a forced server variant, from the name stored
 * under closeRBOfferWithoutConversion, or from a roll with server weights or equal ones.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class CloseRBOfferWithoutConversionTest : ISplitTest
    {
        public SplitTestGroup CurrentGroup { get; private set; }
        public string Identifier { get; } = "CloseRBOfferWithoutConversion";
        public string StorageKey { get; } = "closeRBOfferWithoutConversion";
        public string PaymentParametersIdentifier { get; } = "CloseRBOfferWithoutConversion";

        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[] { Groups.Enabled, Groups.Disabled };

        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;

        /// <summary>
        /// Field names equal the group names, as the registration check demands.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }
    }
}
