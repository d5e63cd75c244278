/*
 * Carries no payload and takes no constructor arguments.
 */
namespace Analytics.Events.FVC
{
    public class Mp3PackPayPalOneYearClickEvent : IEvent
    {
    }
}
