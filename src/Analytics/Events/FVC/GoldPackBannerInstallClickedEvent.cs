/*
 * Empty event that carries no values and needs no arguments.
 */
namespace Analytics.Events.FVC
{
    public class GoldPackBannerInstallClickedEvent : IEvent
    {
    }
}
