namespace Common.Tools
{
    /// <summary>
    /// Source of random numbers, so that draws can be repeated in tests.
    /// </summary>
    public interface IRandom
    {
        /// <summary>
        /// Returns a number from 0 up to, but not including, maxValue.
        /// </summary>
        int Next(int maxValue);
    }
}
