/*
 * Maps a pack type to a new in-app payment title provider, creating a fresh instance on each call.
 */
using System;
using Monetization.Payments;

namespace Monetization.Services.TextProviders.InApp
{
    public class InAppPaymentTextProviderFactory : IInAppPaymentTextProviderFactory
    {
        public IInAppPaymentTextProvider GetTextProvider(PackType packType)
        {
            switch (packType)
            {
                // King has its own class, but that class returns the same resource string as the
                // Gold pack provider.
                case PackType.King:
                    return new KingLevelInAppPaymentTextProvider();
                case PackType.SuperSale:
                    return new SuperSalePackInAppPaymentTextProvider();
                case PackType.Gold:
                    return new GoldPackInAppPaymentTextProvider();
                case PackType.RemoveBranding:
                    return new RemoveBrandingInAppPaymentTextProvider();
                case PackType.SubtitlePack:
                    return new SubtitlePackInAppPaymentTextProvider();
                case PackType.SuperSpeed:
                    return new SuperSpeedPackInAppPaymentTextProvider();
                case PackType.Web:
                    return new WebPackInAppPaymentTextProvider();
                case PackType.Mp3:
                    return new Mp3PackInAppPaymentTextProvider();
                case PackType.Mega:
                    return new MegaPackInAppPaymentTextProvider();
                // Any pack type not listed above throws NotSupportedException.
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
