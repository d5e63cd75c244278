/*
 * Holds the texts for the already-have-a-key screen and the key validation messages. All of them
 * are fixed at construction except ThankYouText, which fills in the pack name from its template on
 * each read.
 */
using System;
using Monetization.Resources;

namespace Monetization.Services.TextProviders
{
    public class AlreadyHaveKeyTextProvider : IAlreadyHaveKeyTextProvider, IKeyValidationTextProvider
    {
        private readonly string _thankYouText;

        public AlreadyHaveKeyTextProvider(string title, string keyInstructionsText, string thankYouText, string illegalKeyText, string hasAlreadyBeenActivatedText, 
            string hasAlreadyInstalledOnCurrentPcText, string unsuccessfulCaseHandlingInstructionsText, string enterKeyOrEmailText, string keyHasExpiredText)
        {
            Title = title;
            KeyInstructionsText = keyInstructionsText;
            _thankYouText = thankYouText;
            IllegalKeyText = illegalKeyText;
            HasAlreadyBeenActivatedText = hasAlreadyBeenActivatedText;
            HasAlreadyInstalledOnCurrentPcText = hasAlreadyInstalledOnCurrentPcText;
            UnsuccessfulCaseHandlingInstructionsText = unsuccessfulCaseHandlingInstructionsText;
            EnterKeyOrEmailText = enterKeyOrEmailText;
            KeyHasExpiredText = keyHasExpiredText;
        }

        /// <summary>
        /// Settable after construction. ThankYouText reads it on every access, so changing it
        /// changes the next thank-you text.
        /// </summary>
        public string PackName { get; set; }

        public string Title { get; }

        public string KeyInstructionsText { get; }

        /// <summary>
        /// Every %PackName% occurrence is replaced. For example, PackName "Gold" turns "Thanks for
        /// %PackName%" into "Thanks for Gold". If PackName is null, string.Replace removes the
        /// placeholder instead.
        /// </summary>
        public string ThankYouText => _thankYouText.Replace("%PackName%", PackName);

        public string IllegalKeyText { get; }

        public string HasAlreadyBeenActivatedText { get; }

        public string HasAlreadyInstalledOnCurrentPcText { get; }

        public string UnsuccessfulCaseHandlingInstructionsText { get; }

        public string EnterKeyOrEmailText { get; }

        public string KeyHasExpiredText { get; }
    }
}
