/*
 * Creates an Mp3 pack selling wizard; it takes no purchase source.
 */
namespace Monetization.Wizards.Mp3Pack
{
    public interface IMp3PackSellingWizardFactory
    {
        IMp3PackSellingWizard CreateInstance();
    }
}
