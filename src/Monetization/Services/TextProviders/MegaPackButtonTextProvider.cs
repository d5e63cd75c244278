/*
 * Carries the offer text for the mega pack button; the public setter lets it change after
 * construction.
 */
namespace Monetization.Services.TextProviders
{
    public class MegaPackButtonTextProvider : IMegaPackButtonTextProvider
    {
        public MegaPackButtonTextProvider(string offerText)
        {
            OfferText = offerText;
        }

        public string OfferText { get; set; }
    }
}
