/*
 * Creates an Fvc super-sale wizard; it takes no purchase source.
 */
namespace Monetization.Wizards.SuperSale
{
    public interface IFvcSuperSalePackSellingWizardFactory
    {
        IFvcSuperSalePackSellingWizard CreateInstance();
    }
}
