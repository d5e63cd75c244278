// Stand-in for the host's factory of notice dialogs (INotifyDialogShowerFactory): one console
// dialog per pack's installed texts.
using Common.DravotoDialogs;
using Monetization.Services;
using Monetization.Services.TextProviders.PackInstalled;

namespace Stubs
{
    public class NotifyDialogShowerConsoleFactory : INotifyDialogShowerFactory
    {
        public INotifyDialogShower CreateNotifyDialogShower(IPackInstalledTextProvider textProvider)
        {
            return new NotifyDialogShowerConsole(textProvider);
        }
    }
}
