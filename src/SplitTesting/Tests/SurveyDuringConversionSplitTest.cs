/*
 * Two-group split test; TestGroups lists Disabled first while Groups declares Enabled first, which
 * is allowed because only membership is checked.
 */
using System.Collections.Generic;

namespace SplitTesting.Tests
{
    public class SurveyDuringConversionSplitTest : ISplitTest
    {
        public void Init(SplitTestGroup currentGroup) => CurrentGroup = currentGroup;
        public SplitTestGroup CurrentGroup { get; private set; }
        public string Identifier { get; } = "SurveyDuringConversion";
        public string StorageKey { get; } = "surveyDuringConversion";
        public string PaymentParametersIdentifier { get; } = "SurveyDuringConversion";

        public IEnumerable<SplitTestGroup> TestGroups { get; } = new[]
            {Groups.Disabled, Groups.Enabled};

        /// <summary>
        /// The field order is irrelevant; each field name must equal the name it holds.
        /// </summary>
        public class Groups
        {
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }
    }
}
