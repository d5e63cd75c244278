/*
 * Exposes the super-sale UI service through its read-only spy view.
 */
using Monetization.Services.SuperSale;

namespace Monetization.Wizards
{
    public interface ISuperSalePackSellingWizardSpy
    {
        ISuperSalePackUiServiceSpy PackSaleUiService { get; }
    }
}
