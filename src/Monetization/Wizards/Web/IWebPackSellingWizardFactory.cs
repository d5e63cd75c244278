/*
 * Factory contract for web pack-selling wizards, with no one-click-checkout variant.
 */
namespace Monetization.Wizards.Web {

    public interface IWebPackSellingWizardFactory {
        IWebPackSellingWizard CreateInstance();
    }
}
