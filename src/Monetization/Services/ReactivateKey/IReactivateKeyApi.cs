/*
 * Reactivates a key for the machine identified by guid, returning a ReactivateResponse.
 */
using Monetization.Model;

namespace Monetization.Services.ReactivateKey
{
    public interface IReactivateKeyApi
    {
        ReactivateResponse ReactivateKeyForMachine(string key, string guid);
    }
}
