/*
 * Creates a premium pack wizard for the given purchase form source.
 */
namespace Monetization.Wizards.Downloader
{
    public interface IPremiumPackSellingWizardFactory
    {
        IPremiumPackSellingWizard CreateInstance(FvdPremiumPackPurchaseFormSource purchaseFormSource);
    }
}
