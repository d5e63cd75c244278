/*
 * Supplies the reactivation UI texts, returning the matching static string from DravotoCommon on
 * each read.
 */
using Common;
using Common.DravotoDialogs;

namespace Monetization.Services.ReactivateKey
{
    public class ReactivateKeyTextProvider : IReactivateKeyTextProvider
    {
        public string ReactivationButtonText
        {
            get { return DravotoCommon.ReactivateButton; }
        }

        public string ReactivationSuccessTitleText
        {
            get { return DravotoCommon.ReactivateSuccessTitle; }
        }

        public string ReactivationSuccessText
        {
            get { return DravotoCommon.ReactivateSuccessText; }
        }

        public string ReactivationFailedTitleText
        {
            get { return DravotoCommon.ReactivateFailedTitle; }
        }

        /// <summary>
        /// ReactivateKeyService uses this as a composite format string with one argument, the first
        /// date on which reactivation is possible.
        /// </summary>
        public string ReactivationFailedText
        {
            get { return DravotoCommon.ReactivateFailedText; }
        }
    }
}
