namespace QUAREVIA.Monitor.Service.Components.Preferences
{
    /// <summary>
    /// An item of the sleeping timeout drop-down: the timeout in minutes and its text.
    /// </summary>
    public sealed class SleepingTimeoutData
    {
        /// <summary>
        /// The item of a monitor that never sleeps; its timeout is 0.
        /// </summary>
        public static readonly SleepingTimeoutData NeverSleep = new SleepingTimeoutData(0, "Never");

        public SleepingTimeoutData(int timeout)
            : this(timeout, timeout.ToString())
        {
        }

        private SleepingTimeoutData(int timeout, string description)
        {
            Timeout = timeout;
            Description = description;
        }

        public int Timeout { get; private set; }

        public string Description { get; private set; }
    }
}
