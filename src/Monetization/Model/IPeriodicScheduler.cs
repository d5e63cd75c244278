/*
 * Starts an action at a given interval; Stop ends that schedule.
 */
using System;

namespace Monetization.Model
{
    public interface IPeriodicScheduler
    {
        void Start(TimeSpan interval, Action action);

        void Stop();
    }
}
