/*
 * Immutable event holding the premium format string given to its constructor, unchecked.
 */
namespace Analytics.Events.FVD.PremiumPack
{
    public class ShowPremiumConversionPurchaseFormEvent : IEvent
    {
        public ShowPremiumConversionPurchaseFormEvent(string premiumFormat)
        {
            PremiumFormat = premiumFormat;
        }

        public string PremiumFormat { get; }
    }
}
