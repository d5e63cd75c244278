// Stand-in for the host's limited-offer countdown (ICountdown): counts down once a second from
// the given number of seconds after Start, raising TimeElapsed on each tick, and stops at zero.
using System;
using System.Threading;
using Common.Services;

namespace Stubs
{
    public class HostCountdown : ICountdown
    {
        private Timer _timer;

        public HostCountdown(int seconds)
        {
            SecondsLeft = seconds;
        }

        public event EventHandler<int> TimeElapsed;

        public CountdownState State { get; private set; }

        public int SecondsLeft { get; private set; }

        public void Start()
        {
            State = CountdownState.Run;
            _timer = new Timer(_ => Tick(), null, 1000, 1000);
        }

        private void Tick()
        {
            SecondsLeft--;
            if (SecondsLeft <= 0)
            {
                SecondsLeft = 0;
                State = CountdownState.Stopped;
                _timer.Dispose();
            }

            TimeElapsed?.Invoke(this, SecondsLeft);
        }
    }
}
