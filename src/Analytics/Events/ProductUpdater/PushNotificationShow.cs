/*
 * Immutable event holding the notification id and variant strings, stored as given without checks.
 */
namespace Analytics.Events.ProductUpdater
{
    public class PushNotificationShow : IEvent
    {
        public PushNotificationShow(string id, string variant)
        {
            Id = id;
            Variant = variant;
        }

        public string Id { get; }

        public string Variant { get; }
    }
}
