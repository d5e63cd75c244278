/*
 * Adds nothing of its own; the custom watermark flag goes straight to the base constructor.
 */
namespace Analytics.Events.FVC
{
    public class GoldPackFastSpringOneYearClickEvent : CustomWatermarkTaggedEvent
    {
        public GoldPackFastSpringOneYearClickEvent(bool isCustomWatermark) : base(isCustomWatermark)
        {
        }
    }
}
