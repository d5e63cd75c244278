using System;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Only two outcomes: accept the offer, or close.
    /// </summary>
    public interface IBarrierViewModel
    {
        /// <summary>
        /// Launched when [accept offer pressed].
        /// </summary>
        event Action AcceptOfferPressed;

        /// <summary>
        /// Launched when the [close button pressed]
        /// </summary>
        event Action ClosePressed;
    }
}
