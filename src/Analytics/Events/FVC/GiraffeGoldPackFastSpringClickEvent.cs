/*
 * Parameterless marker event that stores no values of its own.
 */
namespace Analytics.Events.FVC
{
    public class GiraffeGoldPackFastSpringClickEvent : IEvent
    {
    }
}
