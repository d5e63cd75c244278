/*
 * Immutable event with a free-form category and action pair, both strings stored exactly as
 * passed.
 */
namespace Analytics.Events.ProductUpdater
{
    public class CustomProductUpdaterEvent : IEvent
    {
        public CustomProductUpdaterEvent(string category, string action)
        {
            Category = category;
            Action = action;
        }

        public string Category { get; }

        public string Action { get; }
    }
}
