/*
 * Creates an already-have-key wizard.
 */
namespace Monetization.Wizards
{
    public interface IAlreadyHaveKeyWizardFactory
    {
        IAlreadyHaveKeyWizard CreateInstance();
    }
}
