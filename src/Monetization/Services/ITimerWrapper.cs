/*
 * Puts a timer behind an interface with Start, Stop, an IsEnabled flag and the System.Timers
 * Elapsed event.
 */
using System.Timers;

namespace Monetization.Services
{
    public interface ITimerWrapper
    {
        void Start();
        void Stop();
        bool IsEnabled { get; set; }
        event ElapsedEventHandler Elapsed;
    }
}
