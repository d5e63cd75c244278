/*
 * Carries no data, so its type is its entire meaning.
 */
namespace Analytics.Events.FVC
{
    public class GiraffeMp3PackPayPalClickEvent : IEvent
    {
    }
}
