/*
 * Returns the license keys that have been activated, as a sequence of strings.
 */
using System.Collections.Generic;

namespace Monetization.Services
{
    public interface IActivatedKeysProvider
    {
        IEnumerable<string> GetActivatedKeys();
    }
}
