/*
 * Creates an infinite pack selling wizard.
 */
namespace Monetization.Wizards
{
    public interface IInfinitePackSellingWizardFactory
    {
        IInfinitePackSellingWizard CreateInstance();
    }
}
