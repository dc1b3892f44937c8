using System;
using System.Windows.Forms;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering
{
    /// <summary>
    /// Provides a mechanism to trigger states to change.
    /// </summary>
    internal sealed class StateTimer
    {
        /// <summary>
        /// The time on start.
        /// </summary>
        private int _startTime;

        /// <summary>
        /// The timer.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Occurs each tick on the underlying timer.
        /// </summary>
        public event Action<int> OnTime;

        /// <summary>
        /// Creates a <see cref="StateTimer"/>.
        /// </summary>
        public StateTimer()
        {
            _timer = new Timer();
            _timer.Tick += timer_OnTick;
        }

        /// <summary>
        /// Starts the underlying timer.
        /// </summary>
        /// <param name="interval">The interval to trigger OnTime event.</param>
        public void Start(int interval)
        {
            // A non-positive interval means no ticks at all. This is how the idle state stays
            // still.
            if (interval <= 0)
            {
                return;
            }

            _timer.Interval = interval;
            _startTime = Environment.TickCount;

            _timer.Start();
        }

        /// <summary>
        /// Stops the underlying timer.
        /// </summary>
        public void Stop()
        {
            _timer.Stop();
        }

        /// <summary>
        /// Handles timer every tick.
        /// </summary>
        /// <param name="sender">The timer.</param>
        /// <param name="e">The arguments.</param>
        private void timer_OnTick(object sender, EventArgs e)
        {
            // The value passed on is the time elapsed since Start, not the tick interval, and it
            // keeps growing across ticks.
            var currentTime = Environment.TickCount - _startTime;
            // When Environment.TickCount wraps to a negative value, this tick is skipped and the
            // start is reset to zero. Later ticks then measure from that zero point.
            if (currentTime < 0)
            {
                // Integer overflow of the tick count
                _startTime = 0;

                return;
            }

            OnTime?.Invoke(currentTime);
        }
    }
}
