/*
 * Already-have-key wizard begun by Start, which also handles already-have-key results.
 */
using Monetization.ResultHandlers;

namespace Monetization.Wizards
{
    public interface IAlreadyHaveKeyWizard : IAlreadyHaveKeyResultHandler
    {
        void Start();
    }
}
