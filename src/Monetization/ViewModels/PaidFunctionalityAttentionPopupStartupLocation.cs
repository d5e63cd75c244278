namespace Monetization.ViewModels
{
    /// <summary>
    /// Describes points, where popup can start
    /// </summary>
    public enum PaidFunctionalityAttentionPopupStartupLocation
    {
        /// <summary>
        /// use default way of starting - from center of parent window
        /// </summary>
        Default,

        /// <summary>
        /// use custom way of starting - from right-bottom of parent window
        /// </summary>
        Custom
    }
}
