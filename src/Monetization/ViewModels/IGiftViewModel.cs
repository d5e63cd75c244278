using System;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Its only outcome is ContinuePressed; there is no close event.
    /// </summary>
    public interface IGiftViewModel
    {
        /// <summary>
        /// Launched when [continue pressed].
        /// </summary>
        event Action ContinuePressed;
    }
}
