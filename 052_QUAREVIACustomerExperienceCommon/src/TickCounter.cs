using System;
using System.Diagnostics;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Tells whether an interval has passed since the last time it said so (or since it was
	/// created or reset), to throttle work done in a loop.
	/// </summary>
	public sealed class TickCounter
	{
		private readonly TimeSpan _interval;
		private readonly Stopwatch _sinceLastCheck = Stopwatch.StartNew();

		/// <summary>
		/// Creates the counter; the interval starts now.
		/// </summary>
		public TickCounter(TimeSpan interval)
		{
			_interval = interval;
		}

		/// <summary>
		/// Starts the interval again from now.
		/// </summary>
		public void Reset()
		{
			_sinceLastCheck.Restart();
		}

		/// <summary>
		/// Returns true, and starts the next interval, when the interval has passed; false otherwise.
		/// </summary>
		public bool IsElapsedSinceLastCheck()
		{
			if (_sinceLastCheck.Elapsed < _interval)
			{
				return false;
			}

			_sinceLastCheck.Restart();
			return true;
		}
	}
}
