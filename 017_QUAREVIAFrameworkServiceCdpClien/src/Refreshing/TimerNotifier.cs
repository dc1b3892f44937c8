/*
 * Raises Refresh on every tick of a timer, regardless of any data state. The interval comes from
 * the optional RefreshPeriod argument and is 1000 ms when absent. The handler is attached in Start
 * and detached in Stop, which also disposes the timer.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract.Refreshing;
using System;
using System.Timers;

namespace QUAREVIA.Framework.Service.CdpClient.Refreshing
{
    internal sealed class TimerNotifier : IRefreshNotifier, IRunnableComponent
    {
        private const string REFRESH_PERIOD_ARGUMENT = "RefreshPeriod"; // ms
        private const int DEFAULT_REFRESH_PERIOD = 1000; // ms

        private readonly Timer _timer;

        public TimerNotifier(IInstanceConfiguration instanceConfiguration)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(instanceConfiguration, "instanceConfiguration");

            _timer = new Timer();
            // The configured value is used as milliseconds; System.Timers.Timer throws for values
            // of zero or less.
            _timer.Interval = instanceConfiguration.GetOptionalArgument(REFRESH_PERIOD_ARGUMENT, DEFAULT_REFRESH_PERIOD);
        }

        #region IRefreshNotifier Members

        public event EventHandler<EventArgs> Refresh;

        #endregion

        #region IRunnableComponent Members

        void IRunnableComponent.Start()
        {
            // Subscribing here rather than in the constructor means ticks reach Refresh only
            // between Start and Stop.
            _timer.Elapsed += onTimerTick;
            _timer.Start();
        }

        void IRunnableComponent.Stop()
        {
            _timer.Elapsed -= onTimerTick;
            _timer.Stop();
            _timer.Dispose();
        }

        #endregion

        private void onTimerTick(object sender, ElapsedEventArgs e)
        {
            // Runs on the timer's thread-pool thread, so Refresh handlers are called off the
            // thread that started the notifier.
            EventsHelper.SafeInvoke(Refresh, this, EventArgs.Empty);
        }
    }
}
