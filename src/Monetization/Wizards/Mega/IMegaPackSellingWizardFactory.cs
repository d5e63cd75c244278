/*
 * Creates a mega pack wizard for the given purchase form source.
 */
namespace Monetization.Wizards.Mega
{
    public interface IMegaPackSellingWizardFactory
    {
        IMegaPackSellingWizard CreateInstance(MegaPackPurchaseFormSource purchaseFormSource);
    }
}
