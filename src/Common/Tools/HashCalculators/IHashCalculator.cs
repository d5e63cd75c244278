using System;

namespace Common.Tools.HashCalculators
{
    /// <summary>
    /// Identifies this machine; the same machine always gets the same hash.
    /// </summary>
    public interface IHashCalculator
    {
        Guid GetHash();
    }
}
