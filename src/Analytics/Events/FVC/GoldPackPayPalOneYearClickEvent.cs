/*
 * Passes the isCustomWatermark flag to its base class and declares nothing else.
 */
namespace Analytics.Events.FVC
{
    public class GoldPackPayPalOneYearClickEvent : CustomWatermarkTaggedEvent
    {
        public GoldPackPayPalOneYearClickEvent(bool isCustomWatermark) : base(isCustomWatermark)
        {
        }
    }
}
