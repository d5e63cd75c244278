/*
 * Immutable event holding a pack name and a flag for whether the offer was forced to show.
 */
namespace Analytics.Events.FVC
{
    public class ShowPackOfferEvent : IEvent
    {
        /// <summary>
        /// isForcedShow is optional and is false when the caller omits it.
        /// </summary>
        public ShowPackOfferEvent(string packName, bool isForcedShow = false)
        {
            PackName = packName;
            IsForcedShow = isForcedShow;
        }

        public string PackName { get; }

        public bool IsForcedShow { get; }
    }
}
