/*
 * Named group of a split test, compared only by reference, so two instances with the same name are
 * unequal and tests must reuse their static Groups fields.
 */
using System.Collections.Generic;

namespace SplitTesting
{
    public sealed class SplitTestGroup
    {
        public SplitTestGroup(string groupName)
        {
            GroupName = groupName;
        }

        public string GroupName { get; }

        /// <summary>
        /// Builds a new instance on every access, so None never equals another None.
        /// </summary>
        public static SplitTestGroup None => new SplitTestGroup("None");

        public override string ToString() => GroupName;

        public static bool operator ==(SplitTestGroup obj1, SplitTestGroup obj2) => ReferenceEquals(obj1, obj2);

        public static bool operator !=(SplitTestGroup obj1, SplitTestGroup obj2) => !ReferenceEquals(obj1, obj2);

        public override bool Equals(object obj) => ReferenceEquals(this, obj);

        public override int GetHashCode() => -528381089 + EqualityComparer<string>.Default.GetHashCode(GroupName);
    }
}
