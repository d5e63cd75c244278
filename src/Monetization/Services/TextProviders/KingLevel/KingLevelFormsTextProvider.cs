/*
 * Fills the king pack purchase form texts from resources once, at construction, including a
 * four-item feature list. The values are not refreshed afterwards, and unlike
 * ExitOfferTextProvider it leaves the thread's UI culture as it finds it.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.KingLevel
{
    using Monetization.Resources;

    public class KingLevelFormsTextProvider : IKingLevelFormTextProvider
    {
        public KingLevelFormsTextProvider()
        {
            PurchaseHeader = Monetization.FVDInstallDravotoVideoDownloaderPremiumPack;
            KingPackHeader = Monetization.KingPackHeader;
            KingPackSubheaderPart1 = Monetization.FvdKingPackSubheaderPart1;
            KingPackSubheaderPart2 = Monetization.FvdKingPackSubheaderPart2;
            KingPackSubheaderPart3 = Monetization.FvdKingPackSubheaderPart3;
            // List order is insertion order. The getter hands back this same list, so callers can
            // modify its items.
            KingPackFeatures = new List<string>
            {
                Monetization.FvdKingPackFeature1,
                Monetization.FvdKingPackFeature2,
                Monetization.FvdKingPackFeature3,
                Monetization.FvdKingPackFeature4
            };

            // The button captions use the shared PayPalButtonText and PayWithCardButtonText
            // resources, the same ones the pack form providers use.
            PayPalButtonText = Monetization.PayPalButtonText;
            PayWithCardButtonText = Monetization.PayWithCardButtonText;
        }

        public string PurchaseHeader { get; private set; }
        public string KingPackHeader { get; private set; }
        public string KingPackSubheaderPart1 { get; private set; }
        public string KingPackSubheaderPart2 { get; private set; }
        public string KingPackSubheaderPart3 { get; private set; }
        public List<string> KingPackFeatures { get; private set; }
        public string PayPalButtonText { get; private set; }
        public string PayWithCardButtonText { get; private set; }
    }
}
