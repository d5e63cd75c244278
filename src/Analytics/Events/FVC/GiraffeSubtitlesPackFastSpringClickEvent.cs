/*
 * Empty marker event; its instances hold nothing beyond their type.
 */
namespace Analytics.Events.FVC
{
    public class GiraffeSubtitlesPackFastSpringClickEvent : IEvent
    {
    }
}
