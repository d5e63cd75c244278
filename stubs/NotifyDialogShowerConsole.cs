// Stand-in for the host's notice dialog (INotifyDialogShower), e.g. "pack installed": prints the
// title, text and button caption of its pack's texts.
using System;
using Common.DravotoDialogs;
using Monetization.Services.TextProviders.PackInstalled;

namespace Stubs
{
    public class NotifyDialogShowerConsole : INotifyDialogShower
    {
        private readonly IPackInstalledTextProvider _textProvider;

        public NotifyDialogShowerConsole(IPackInstalledTextProvider textProvider)
        {
            _textProvider = textProvider;
        }

        public void Show()
        {
            Console.WriteLine("dialog: " + _textProvider.PackInstalledWindowTitle + " - "
                + _textProvider.PackInstalledWindowText + " [" + _textProvider.PackInstalledButtonText + "]");
        }
    }
}
