/*
 * Adds a settable IsVisible flag to the base view model contract.
 */
using Common.ViewModels;

namespace Monetization.ViewModels
{
    public interface IViewModelWithVisibility : IViewModelBase
    {
        bool IsVisible { get; set; } 
    }
}
