/*
 * A payload-free event that declares no constructor and no properties.
 */
namespace Analytics.Events.FVC
{
    public class GiraffeRemoveBrandingFastSpringClickEvent : IEvent
    {
    }
}
