/*
 * Decides when an offer is shown again. A registry key, written when the offer is opened, records
 * that it was seen, and if the key is present at construction the logic starts in Finish.
 * Otherwise it steps through Initial, NotShown and ShownOnce as the offer is opened and closed.
 * Each close arms a one-shot timer whose callback advances the state and invokes the show action,
 * until CountDownFinished moves it to Finish.
 */
using System;
using System.Threading;
using Common.Tools;

namespace Monetization.Wizards.RemoveBranding {
	public class RbShowLogicStateProvider : IRbShowLogicStateProvider
    {
        private const string RegistryKeyName = "RbOfferWasShown";
        private readonly IRegedit _regedit;

	    public RbShowLogicStateProvider(IRegedit regedit)
	    {
	        _regedit = regedit;
	    }

	    /// <summary>
	    /// Only whether the key exists is checked; the stored value is never read.
	    /// </summary>
	    public bool OfferWasShown
        {
            get
            {
                using (var session = _regedit.OpenReadonlySession())
                {
                    return session.KeyExists(RegistryKeyName);
                }
            }
        }

        public void OfferDisplayed()
        {
            using (var session = _regedit.OpenSession())
            {
                session.SetValue(RegistryKeyName, true);
            }
        }
    }

	public class RbShowLogic : IRbShowLogic
	{
	    private readonly Action _showOffer;
        private readonly IRbShowLogicStateProvider _rbShowLogicStateProvider;

		private enum State
		{
            Initial,
			NotShown,
			ShownOnce,
			Finish
		}

		private Timer _timer;
		private State _state = State.Initial;

	    public RbShowLogic(Action showOffer, IRbShowLogicStateProvider rbShowLogicStateProvider)
	    {
	        _showOffer = showOffer;
	        _rbShowLogicStateProvider = rbShowLogicStateProvider;
	        // A key left by an earlier OfferDisplayed skips straight to Finish, where closes
	        // schedule nothing.
	        if (_rbShowLogicStateProvider.OfferWasShown)
	        {
		        _state = State.Finish;
	        }
	    }

		/// <summary>
		/// Finish and ShownOnce have no case and stay put, so in ShownOnce each close arms another
		/// 30 s timer that shows the offer again.
		/// </summary>
		private void NextState()
		{
			switch (_state)
			{
				case State.Initial:
					_state = State.NotShown;
					break;
				case State.NotShown:
					_state = State.ShownOnce;
					break;
			}
		}

		private void OnTimerElapsed(object state)
		{
			DisposeTimer();

			// Checked after disposal, so a callback that fires after CountDownFinished shows
			// nothing.
			if (_state == State.Finish)
				return;

			NextState();

		    _showOffer?.Invoke();
		}

		public void UserClosedOffer()
		{
			switch (_state)
			{
				case State.NotShown:
					// An infinite period means the timer fires once. It fires after 7 s here and
					// after 30 s below. Closing in Initial throws.
					_timer = new Timer(OnTimerElapsed, null, TimeSpan.FromSeconds(7), Timeout.InfiniteTimeSpan);
					break;
				case State.ShownOnce:
					_timer = new Timer(OnTimerElapsed, null, TimeSpan.FromSeconds(30), Timeout.InfiniteTimeSpan);
					break;
				case State.Finish:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

		}

		public void CountDownFinished()
		{
			_state = State.Finish;
			DisposeTimer();
		}

		private void DisposeTimer()
		{
            _timer?.Dispose();

			_timer = null;
		}

        public void UserOpenOffer()
		{
			DisposeTimer();
		    // Persisted before the state moves, so later instances start in Finish.
		    _rbShowLogicStateProvider.OfferDisplayed();
			NextState();
		}
	}
}
