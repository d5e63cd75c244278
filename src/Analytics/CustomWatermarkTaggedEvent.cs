namespace Analytics
{
    /// <summary>
    /// An event that tells whether the purchase started from the custom watermark flow.
    /// </summary>
    public abstract class CustomWatermarkTaggedEvent : IEvent
    {
        protected CustomWatermarkTaggedEvent(bool isCustomWatermark)
        {
            IsCustomWatermark = isCustomWatermark;
        }

        public bool IsCustomWatermark { get; }
    }
}
