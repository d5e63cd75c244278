using System;

namespace Common.Services
{
    /// <summary>
    /// The host's windows: shows a view model in a window of its own and closes it again.
    /// </summary>
    public interface INavigator
    {
        /// <summary>
        /// Raised with the view model while NavigateTo shows its window.
        /// </summary>
        event Action<object> WindowShown;

        void NavigateTo(object viewModel);

        /// <summary>
        /// Closes the window of this view model; a view model that is not shown is ignored.
        /// </summary>
        void CloseByInstance(object viewModel);
    }
}
