namespace Monetization.Services
{
    /// <summary>
    /// For hosts that have no in-app payment window: card payments always go through the browser.
    /// </summary>
    public class AlwaysNotCompatibleCompatibilityChecker : ICompatibilityChecker
    {
        public bool IsCompatible()
        {
            return false;
        }
    }
}
