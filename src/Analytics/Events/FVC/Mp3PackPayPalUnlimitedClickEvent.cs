/*
 * A data-free event: every instance is identical apart from object identity.
 */
namespace Analytics.Events.FVC
{
    public class Mp3PackPayPalUnlimitedClickEvent : IEvent
    {
    }
}
