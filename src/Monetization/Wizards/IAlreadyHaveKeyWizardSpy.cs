using Monetization.Services;

namespace Monetization.Wizards
{
    /// <summary>
    /// Get-only access to the wizard's UI service for inspection.
    /// </summary>
    public interface IAlreadyHaveKeyWizardSpy
    {
        /// <summary>
        /// Gets the already have key ui service.
        /// </summary>
        IAlreadyHaveKeyUiServiceSpy AlreadyHaveKeyUiService { get; }
    }
}
