/*
 * Converts a pack type into the lower-case, underscore-separated name used for analytics. Any pack
 * type without a name makes it fail.
 */
using System;

namespace Monetization.Payments
{
    public static class PackTypeExtensions
    {
        /// <summary>
        /// Most names are the member name in snake case, but ConversionPremium becomes
        /// "premium_conversion" with its words reversed, so names cannot be generated from the
        /// enum. Any unlisted value throws ArgumentOutOfRangeException with the value attached.
        /// </summary>
        public static string ToAnalyticsString(this PackType packType)
        {
            switch (packType)
            {
                case PackType.KingLevel:
                    return "king_level";
                case PackType.SuperSale:
                    return "super_sale";
                case PackType.Gold:
                    return "gold";
                case PackType.RemoveBranding:
                    return "remove_branding";
                case PackType.Subtitles:
                    return "subtitles";
                case PackType.SuperSpeed:
                    return "super_speed";
                case PackType.Web:
                    return "web";
                case PackType.Mp3:
                    return "mp3";
                case PackType.Mega:
                    return "mega";
                case PackType.Infinite:
                    return "infinite";
                case PackType.Premium:
                    return "premium";
                case PackType.ConversionPremium:
                    return "premium_conversion";
                case PackType.FvdRemoveBranding:
                    return "fvd_remove_branding";
                default:
                    throw new ArgumentOutOfRangeException(nameof(packType), packType, null);
            }
        }
    }
}
