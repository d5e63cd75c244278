/*
 * Declares no members, so every instance is indistinguishable apart from its type.
 */
namespace Analytics.Events.FVC
{
    public class GiraffeSubtitlesPackPayPalClickEvent : IEvent
    {
    }
}
