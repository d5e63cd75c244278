/*
 * Supplies the header, body and button texts of the unlimited downloads gift dialog. Each is read
 * from the Monetization resources on every property access rather than being stored.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders
{
    public class UnlimitedDownloadsGiftTextProvider : IGiftTextProvider
    {
        public string GiftHeaderText { get
        {
            return Resources.Monetization.FVDUnlimitedDownloadsGiftHeaderText;
        }}

        public string GiftBodyText {
            get
            {
            return Resources.Monetization.FVDUnlimitedDownloadsGiftBodyText;
            }
        }

        public string GiftButtonText
        {
            get
            {
            return Resources.Monetization.FVDUnlimitedDownloadsGiftButtonText;
        }}
    }
}
