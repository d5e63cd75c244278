/*
 * Contract the service drives: it reads the names and the declared groups, then calls Init with
 * the chosen group, which CurrentGroup then returns.
 */
using System.Collections.Generic;

namespace SplitTesting
{
    public interface ISplitTest
    {
        void Init(SplitTestGroup currentGroup);

        string Identifier { get; }
        string StorageKey { get; }

        string  PaymentParametersIdentifier { get; }
        SplitTestGroup CurrentGroup { get; }
        IEnumerable<SplitTestGroup> TestGroups { get; }
    }
}
