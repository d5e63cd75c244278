/*
 * Maps each activation window type to a title and thank-you resource pair and builds a key text
 * provider from them. The public Create picks the pair, and the private overload adds the key
 * messages that the three types share, so the three types differ only in those two texts.
 */
using System;

namespace Monetization.Services.TextProviders
{
    /// <summary>
    /// Fills the key texts from resources; the title and thank-you text follow the window's type.
    /// The common window's thank-you text names the pack set in PackName.
    /// </summary>
    public class AlreadyHaveKeyTextProvidersFactory : IAlreadyHaveKeyTextProvidersFactory
    {
        public IAlreadyHaveKeyTextProvider Create(AlreadyHaveKeyTextProviderType type)
        {
            // Any value outside the three listed cases, such as an integer cast to the enum,
            // throws ArgumentOutOfRangeException instead of returning null.
            switch (type)
            {
                case AlreadyHaveKeyTextProviderType.CommonActivationWindow:
                    return Create(Resources.Monetization.CommonActivationWindowTitle, Resources.Monetization.PackInstalledWindowText);
                case AlreadyHaveKeyTextProviderType.SuperSale:
                    return Create(Resources.Monetization.FVCInstallDravotoVideoConverterSuperSalePack, Resources.Monetization.MsgSuperSalePackActivatedText);
                case AlreadyHaveKeyTextProviderType.SuperSpeed:
                    return Create(Resources.Monetization.FVCInstallDravotoVideoConverterSuperSpeedPack, Resources.Monetization.FVCSuperSpeedPackWasInstalledSuccessfully);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        private static IAlreadyHaveKeyTextProvider Create(string title, string thankYouText)
        {
            // The arguments are positional strings, so the thank-you text must stay third, between
            // the empty-key message and the illegal-key message.
            return new AlreadyHaveKeyTextProvider(title, Resources.Monetization.EmptyKeyMessage, thankYouText, Resources.Monetization.IllegalKeyMessage,
                Resources.Monetization.AlreadyActivatedKeyMessage, Resources.Monetization.AlreadyInstalledOnCurrentPcKeyMessage,
                Resources.Monetization.UnsuccessfulCaseHandlingInstructionsMessage, Resources.Monetization.EnterKeyOrEmailMessage,
                Resources.Monetization.KeyHasExpiredText);
        }
    }
}
