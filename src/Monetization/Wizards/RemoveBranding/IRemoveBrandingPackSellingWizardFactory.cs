/*
 * Creates a remove-branding wizard bound to the given purchase form source.
 */
namespace Monetization.Wizards.RemoveBranding
{
    public interface IRemoveBrandingPackSellingWizardFactory
    {
        IRemoveBrandingPackSellingWizard CreateInstance(RemoveBrandingPackPurchaseFormSource purchaseFormSource);
    }
}
