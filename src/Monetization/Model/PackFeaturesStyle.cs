/*
 * Two feature-list styles; Default is the enum's zero value.
 */
namespace Monetization.Model
{
    public enum PackFeaturesStyle
    {
        Default,
        MegaPack
    }
}
