using System;

namespace Monetization.Services.TextProviders
{
    /// <summary>
    /// Fills the key texts from resources as KeyValidationTextProvider(validKeyMessage) does; the
    /// title and thank-you text follow the window's type.
    /// </summary>
    public class AlreadyHaveKeyTextProvidersFactory : IAlreadyHaveKeyTextProvidersFactory
    {
        public IAlreadyHaveKeyTextProvider Create(AlreadyHaveKeyTextProviderType type)
        {
            switch (type)
            {
                case AlreadyHaveKeyTextProviderType.CommonActivationWindow:
                    return Create(Resources.Monetization.PackInstalledWindowTitle, Resources.Monetization.PackInstalledWindowText);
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
            return new AlreadyHaveKeyTextProvider(title, Resources.Monetization.EmptyKeyMessage, thankYouText, Resources.Monetization.IllegalKeyMessage,
                Resources.Monetization.AlreadyActivatedKeyMessage, string.Empty, Resources.Monetization.UnsuccessfulCaseHandlingInstructionsMessage,
                Resources.Monetization.EnterKeyOrEmailMessage, Resources.Monetization.KeyHasExpiredText);
        }
    }
}
