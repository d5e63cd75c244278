/*
 * Declares a factory for standard and one-click-checkout pack-selling wizards.
 */
namespace Monetization.Wizards.SuperSpeed {

    public interface ISuperSpeedPackSellingWizardFactory {
        ISuperSpeedPackSellingWizard CreateInstance();
        IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance();
    }

}
