/*
 * Declares a factory contract for two kinds of pack-selling wizard.
 */
namespace Monetization.Wizards.SuperSale {
    public interface IFvdSuperSalePackSellingWizardFactory {
        IFvdSuperSalePackSellingWizard CreateInstance();
        IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance();
    }

}
