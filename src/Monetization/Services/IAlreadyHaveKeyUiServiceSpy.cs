/*
 * Exposes an IAlreadyHaveKeyViewModel so it can be inspected.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IAlreadyHaveKeyUiServiceSpy
    {
        IAlreadyHaveKeyViewModel AlreadyHaveKeyViewModel { get; }
    }
}
