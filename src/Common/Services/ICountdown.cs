using System;

namespace Common.Services
{
    /// <summary>
    /// A running offer countdown.
    /// </summary>
    public interface ICountdown
    {
        CountdownState State { get; }

        int SecondsLeft { get; }

        /// <summary>
        /// Raised on each tick with the seconds left.
        /// </summary>
        event EventHandler<int> TimeElapsed;
    }
}
