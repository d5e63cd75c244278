/*
 * Only forwards the custom watermark flag to its base class constructor.
 */
namespace Analytics.Events.FVC
{
    public class GoldPackFastSpringUnlimitedClickEvent : CustomWatermarkTaggedEvent
    {
        public GoldPackFastSpringUnlimitedClickEvent(bool isCustomWatermark) : base(isCustomWatermark)
        {
        }
    }
}
