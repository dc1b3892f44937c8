/*
 * Measures how long a call posted through an ISynchronizeInvoke waits before it runs, and appends
 * slow cases to a report file. A one-shot timer fires after the configured delay. Its callback
 * stamps a start time, posts onMeasurementFinish with BeginInvoke, then blocks on an auto-reset
 * event until that call stamps the finish time. The callback then logs the tick if it reached the
 * threshold and re-arms the timer, so ticks never overlap. Start must run before Stop, and both
 * share state under _synchRoot.
 */
namespace QUAREVIA.Framework.Service.ThreadLoadingMeasurer
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;
    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Interop.DotNetFrameworkContract;

    /// <summary>
    /// Per-tick record: the timer callback fills Id and StartTime, and the posted call fills
    /// FinishTime before setting the event the callback waits on.
    /// </summary>
    internal sealed class MeasurementContext
    {
        public uint Id { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime FinishTime { get; set; }
    }

    internal sealed class ThreadLoadingMeasurer : IThreadLoadingMeasurer, IRunnableComponent
    {
        private const string REPORT_FILE_NAME_CONFIG_NAME = "ReportFileName";
        private const string DEFAULT_REPORT_FILE_NAME = "ThreadLoadingMeasurer.log";
        private const string MEASUREMENT_DELAY_CONFIG_NAME = "MeasurementDelay";
        private const uint DEFAULT_MEASUREMENT_DELAY = 50;  // In milliseconds
        /// <summary>
        /// Timer lateness up to delay plus this tolerance is not counted as load.
        /// </summary>
        private const double MAXIMUM_ALLOWED_MEASUREMENT_DELAY_ERROR = 15;  // In milliseconds

        private const string OVERLOADING_THRESHOLD_CONFIG_NAME = "OverloadingThreshold";
        private const uint DEFAULT_OVERLOADING_THRESHOLD = 50;  // In milliseconds

        private const string TIME_FORMAT = "MM-dd-yyyy HH:mm:ss.fff";

        private ISynchronizeInvoke _synchronizeInvoke;

        private readonly string _reportFileName;
        private readonly TimeSpan _overloadingThreshold;
        private readonly uint _measurementDelay;

        private readonly object _synchRoot;
        private Timer _timer;
        private DateTime _timerStartTime;
        private StreamWriter _writer;

        private readonly AutoResetEvent _measurementFinishedEvent;
        /// <summary>
        /// Set by Stop; startTimer checks it so a disposed timer is never re-armed, and a woken
        /// callback checks it so nothing is logged after Stop.
        /// </summary>
        private bool _stopping;

        private uint _tickCount;

        public ThreadLoadingMeasurer(IInstanceConfiguration configuration, ISynchronizeInvoke synchronizeInvoke)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(configuration, "configuration");
            QUAREVIAUtils.VerifyArgumentNotNull(synchronizeInvoke, "synchronizeInvoke");

            _synchronizeInvoke = synchronizeInvoke;

            _measurementDelay = configuration.GetOptionalArgument(MEASUREMENT_DELAY_CONFIG_NAME, DEFAULT_MEASUREMENT_DELAY);
            _overloadingThreshold = TimeSpan.FromMilliseconds(configuration.GetOptionalArgument(OVERLOADING_THRESHOLD_CONFIG_NAME, DEFAULT_OVERLOADING_THRESHOLD));

            var fileName = configuration.GetOptionalArgument(REPORT_FILE_NAME_CONFIG_NAME, DEFAULT_REPORT_FILE_NAME);
            var logDirectory = DomainEnvironment.LogDirectory;
            // The report file goes in the log directory, or in the working directory if that
            // directory is null or empty.
            _reportFileName = string.IsNullOrEmpty(logDirectory) ? fileName : Path.Combine(logDirectory, fileName);

            _synchRoot = new object();
            _measurementFinishedEvent = new AutoResetEvent(false);
            _stopping = false;
        }

        public void Start()
        {
            // Opened in append mode, so earlier lines in the report survive a restart.
            _writer = new StreamWriter(_reportFileName, append: true);
            // The timer is created without a due time, so it does not fire until startTimer calls
            // Change.
            _timer = new Timer(onMeasurementStart);
            startTimer();
        }

        public void Stop()
        {
            // Holding the lock keeps Stop from running while a tick is posting or writing.
            lock (_synchRoot)
            {
                _timer.Dispose();
                _writer.Close();
                _writer = null;
                // With this null, a tick that takes the lock afterwards returns without posting.
                _synchronizeInvoke = null;
                _stopping = true;
                // Releases a callback blocked in WaitOne, which then sees _stopping and exits.
                _measurementFinishedEvent.Set();
            }
        }

        private void startTimer()
        {
            lock (_synchRoot)
            {
                if (_stopping)
                {
                    return;
                }
                // The arm time is kept so log can tell how late the timer fired.
                _timerStartTime = DateTime.UtcNow;
                // A period of Timeout.Infinite makes the timer fire once, and it is re-armed only
                // after the tick is logged.
                _timer.Change(_measurementDelay, Timeout.Infinite);
            }
        }

        private void onMeasurementStart(object state)
        {
            var measurementContext = new MeasurementContext();
            lock (_synchRoot)
            {
                measurementContext.Id = _tickCount++;
                measurementContext.StartTime = DateTime.UtcNow;
                if (_synchronizeInvoke == null)
                {
                    return;
                }
                _synchronizeInvoke.BeginInvoke(new Action<MeasurementContext>(onMeasurementFinish), new object[] { measurementContext });
            }
            // The wait happens outside the lock, so Stop can take the lock and set the event.
            _measurementFinishedEvent.WaitOne();
            if (_stopping)
            {
                return;
            }
            log(measurementContext);
            startTimer();
        }

        private void onMeasurementFinish(MeasurementContext measurementContext)
        {
            measurementContext.FinishTime = DateTime.UtcNow;
            _measurementFinishedEvent.Set();
        }

        private void log(MeasurementContext measurementContext)
        {
            // If the timer fires noticeably later than the configured delay, the extra time is added as a correction factor.
            var startupCaptureTimeCorrectionFactor = (measurementContext.StartTime - _timerStartTime).TotalMilliseconds;
            // Example with a 50 ms delay: a timer that fires 80 ms after arming exceeds 65 ms, so
            // the correction is 30 ms. At 60 ms the correction is zero.
            var correctionFactor = startupCaptureTimeCorrectionFactor > _measurementDelay + MAXIMUM_ALLOWED_MEASUREMENT_DELAY_ERROR
                ? TimeSpan.FromMilliseconds(startupCaptureTimeCorrectionFactor - _measurementDelay)
                : TimeSpan.Zero;

            // Example: 40 ms between start and finish plus a 30 ms correction gives 70 ms, which
            // meets a 50 ms threshold and is logged.
            var measurementElapsed = measurementContext.FinishTime - measurementContext.StartTime + correctionFactor;
            lock (_synchRoot)
            {
                // _writer is null if Stop closed it after this tick woke up.
                if (_writer != null && measurementElapsed >= _overloadingThreshold)
                {
                    // Tab-separated columns are start, finish, tick id, elapsed ms and correction
                    // ms; the cast truncates milliseconds and the check caps them at
                    // Int32.MaxValue.
                    _writer.WriteLine(
                        "{0}\t{1}\t{2}\t{3}\t{4}",
                        measurementContext.StartTime.ToString(TIME_FORMAT),
                        measurementContext.FinishTime.ToString(TIME_FORMAT),
                        measurementContext.Id,
                        measurementElapsed.TotalMilliseconds > Int32.MaxValue ? Int32.MaxValue : (int)measurementElapsed.TotalMilliseconds,
                        correctionFactor.TotalMilliseconds > Int32.MaxValue ? Int32.MaxValue : (int)correctionFactor.TotalMilliseconds);
                    // Flushing after each line keeps the file current.
                    _writer.Flush();
                }
            }
        }
    }
}
