/*
 * Implements IDelayedEvent and, unlike the other events, has a settable NeedToSend flag, which
 * starts false.
 */
namespace Analytics.Events.FVC
{
    public class MegaPackAdvertisingShow : IDelayedEvent
    {
        public bool NeedToSend { get; set; }
    }
}
