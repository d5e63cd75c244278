/*
 * Attempts key reactivation, returning success as a bool, and separately handles a
 * KeyValidationResult.
 */
using Common.Tools;

namespace Monetization.Services.ReactivateKey
{
    public interface IReactivateKeyService
    {
        bool TryReactivateKey(string key);

        void HandleKeyValidationResult(KeyValidationResult keyValidationResult);
    }
}
