using System.Collections.Generic;

namespace Common.Tools
{
    /// <summary>
    /// Picks one of the given items.
    /// </summary>
    public interface ICroupier<T>
    {
        T RollTheDice(List<T> items);
    }
}
