/*
 * Creates an INotifyDialogShower from an IPackInstalledTextProvider.
 */
using Common.DravotoDialogs;
using Monetization.Services.TextProviders.PackInstalled;

namespace Monetization.Services
{
    public interface INotifyDialogShowerFactory
    {
        INotifyDialogShower CreateNotifyDialogShower(IPackInstalledTextProvider textProvider);
    }
}
