/*
 * Eight-variant split test that the service treats specially: when the server's matching weights
 * for it sum to zero, it rolls with weight 1 per variant instead, because it has no
 * IDefaultDistribution.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class DynamicPriceSplitTest : ISplitTest
    {
        public SplitTestGroup CurrentGroup { get; private set; }
        public string Identifier { get; } = "DynamicPrice";
        public string StorageKey { get; } = "dynamicPrice";
        public string PaymentParametersIdentifier { get; } = "DynamicPrice";
        /// <summary>
        /// This order is the list given to the croupier, and every VariantX field must be listed
        /// here or Initialize throws.
        /// </summary>
        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[]
        {
            Groups.VariantA,
            Groups.VariantB,
            Groups.VariantC,
            Groups.VariantD ,
            Groups.VariantE,
            Groups.VariantF ,
            Groups.VariantG,
            Groups.VariantH
        };

        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;

        /// <summary>
        /// Each field's name matches its GroupName, e.g. VariantC holds "VariantC", so a stored or
        /// forced name maps back to this exact instance.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup VariantA = new SplitTestGroup("VariantA");
            public static SplitTestGroup VariantB = new SplitTestGroup("VariantB");
            public static SplitTestGroup VariantC = new SplitTestGroup("VariantC");
            public static SplitTestGroup VariantD = new SplitTestGroup("VariantD");
            public static SplitTestGroup VariantE = new SplitTestGroup("VariantE");
            public static SplitTestGroup VariantF = new SplitTestGroup("VariantF");
            public static SplitTestGroup VariantG = new SplitTestGroup("VariantG");
            public static SplitTestGroup VariantH = new SplitTestGroup("VariantH");
        }
    }
}
