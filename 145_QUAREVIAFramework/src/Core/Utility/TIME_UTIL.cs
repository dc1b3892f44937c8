namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Time unit constants (143's TradingNotificationsManager converts preference seconds to milliseconds).
    /// </summary>
    public static class TIME_UTIL
    {
        /// <summary>Milliseconds in one second.</summary>
        public const int MILLIS_IN_SECOND = 1000;
    }
}
