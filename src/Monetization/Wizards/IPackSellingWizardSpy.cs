/*
 * Exposes a wizard's pack UI service through its read-only spy view.
 */
using Monetization.Services;

namespace Monetization.Wizards
{
    public interface IPackSellingWizardSpy
    {
        IPackSaleUiServiceSpy PackSaleUiService { get; }
    }
}
