/*
 * One-click checkout wizard: Start begins it, and it handles already-have-key results and raises
 * Completed.
 */
using Monetization.ResultHandlers;
using System;

namespace Monetization.Wizards
{
    public interface IOneClickToCheckoutSellingWizard : IAlreadyHaveKeyResultHandler
    {
        void Start();

        event Action Completed;
    }
}
