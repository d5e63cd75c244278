/*
 * Read-only messages for key entry: instructions, thank-you, enter-key-or-email, and one text for
 * each failure case, such as an illegal key, an already activated key, a key already installed on
 * this PC, or an expired key.
 */
namespace Monetization.Services.TextProviders
{
    public interface IKeyValidationTextProvider
    {
        string KeyInstructionsText { get; }

        string ThankYouText { get; }

        string IllegalKeyText { get; }

        string HasAlreadyBeenActivatedText { get; }

        string HasAlreadyInstalledOnCurrentPcText { get; }

        string UnsuccessfulCaseHandlingInstructionsText { get; }

        string EnterKeyOrEmailText { get; }

        string KeyHasExpiredText { get; }
    }
}
