/*
 * Lets a split test supply its own fallback weights, which are used when the server sends none.
 */
using System.Collections.Generic;
using SplitTesting;

namespace SplitTesting
{
    public interface IDefaultDistribution
    {
        Dictionary<SplitTestGroup, int> DefaultDistribution { get; }
    }
}
