/*
 * Raises an Elapsed event periodically without letting runs overlap. The inner System.Timers.Timer
 * fires once per start; its handler raises Elapsed and then restarts it while the started flag is
 * set. The next interval is therefore counted from the end of the previous run. Example: a 60 s
 * interval and a 10 s handler give runs at 60, 130 and 200 s.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;

using Timer = System.Timers.Timer;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Periodic timer whose elapsed handler runs are never overlapped.
	/// </summary>
	public class NonOverlappingTimer : Component
	{
		#region Data members
		private bool _timerStarted = false;
		private readonly Timer _innerTimer = new Timer();
		private bool _fireElapsedOnStart;
		#endregion

		#region Constructors
		public NonOverlappingTimer()
		{
			// One-shot firing is what keeps runs from stacking up.
			_innerTimer.AutoReset = false;
			_innerTimer.Elapsed += onTimerElapsed;
		}

		public NonOverlappingTimer(TimeSpan interval) : this()
		{
			this.Interval = interval;
		}
		#endregion

		#region Properties
		public TimeSpan Interval
		{
			get { return TimeSpan.FromMilliseconds(_innerTimer.Interval); }
			// System.Timers.Timer rejects an interval that is zero or negative.
			set { _innerTimer.Interval = value.TotalMilliseconds; }
		}

		public bool FireElapsedOnStart
		{
			get { return _fireElapsedOnStart; }
			set { _fireElapsedOnStart = value; }
		}
		#endregion

		#region Methods
		public void Start(bool waitForCompletion)
		{
			_timerStarted = true;
			if (_fireElapsedOnStart)
			{
				// The immediate run happens on a background thread. Without waitForCompletion, the
				// timer may fire while that run is still going, and the timer call then waits on
				// the lock of OnElapsed.
				Thread fireElapsedThread = new Thread(OnElapsed);
				fireElapsedThread.IsBackground = true;
				fireElapsedThread.Start();
				if (waitForCompletion)
					fireElapsedThread.Join();
			}
			_innerTimer.Start();
		}

		public void Start()
		{
			this.Start(false);
		}

		public bool IsTimerStarted
		{
			get { return _timerStarted; }
		}

		/// <summary>
		/// Stop the timer service
		/// </summary>
		public void Stop()
		{
			// A run already in progress finishes, but it does not restart the timer, because the
			// flag is checked after the run.
			_timerStarted = false;
			_innerTimer.Stop();
		}
		#endregion

		#region Event Handlers
		private void onTimerElapsed(object sender, ElapsedEventArgs e)
		{
			this.OnElapsed();

			if (_timerStarted == true)
			{
				_innerTimer.Start();
			}
		}

		/// <summary>
		/// Raised when the triggered event should be executed
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected void OnElapsed()
		{
			// Synchronized locks the instance, so the start-time thread and the timer callbacks
			// run one at a time. Exceptions are logged as warnings so that a failing handler does
			// not stop the timer.
			try
			{
				var elapsed = Elapsed;
				EventsHelper.InvokeEventHandler(elapsed, this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				Log.Warn(ex, "OnElapsed execution failed."); // mask exception so we can keep timer service alive
			}
		}

		public event EventHandler Elapsed;
		#endregion
	}
}
