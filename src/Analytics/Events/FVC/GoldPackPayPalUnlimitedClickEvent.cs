/*
 * Thin subclass whose constructor hands the watermark flag to the base unchanged.
 */
namespace Analytics.Events.FVC
{
    public class GoldPackPayPalUnlimitedClickEvent : CustomWatermarkTaggedEvent
    {
        public GoldPackPayPalUnlimitedClickEvent(bool isCustomWatermark) : base(isCustomWatermark)
        {
        }
    }
}
