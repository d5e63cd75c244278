/*
 * Supplies the reactivation button label and the title and body texts for the success and failure
 * outcomes.
 */
namespace Monetization.Services.ReactivateKey
{
    public interface IReactivateKeyTextProvider
    {
        string ReactivationButtonText { get; }

        string ReactivationSuccessTitleText { get; }

        string ReactivationSuccessText { get; }

        string ReactivationFailedTitleText { get; }

        string ReactivationFailedText { get; }
    }
}
