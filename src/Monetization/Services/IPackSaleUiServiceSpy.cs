/*
 * Exposes the pack container view model so it can be inspected.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IPackSaleUiServiceSpy
    {
        IPackStateViewModel ContainerViewModel { get; }
    }
}
