/*
 * Registers packs through a generic AddPack and fetches one pack by type parameter, or all of
 * them. GetPack returns IPack rather than T, so callers cast to the concrete type.
 */
using System.Collections.Generic;
using Monetization.Packs;

namespace Monetization.Services
{
    public interface IPackRegistry
    {
        void AddPack<T>(T pack) where T : IPack;

        IPack GetPack<T>() where T : IPack;

        IEnumerable<IPack> GetAll();
    }
}
