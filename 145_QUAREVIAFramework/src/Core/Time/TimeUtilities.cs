namespace QUAREVIA.Framework.Core.Time
{
    using System;

    /// <summary>
    /// Time helpers.
    /// </summary>
    public static class TimeUtilities
    {
        /// <summary>
        /// The UTC time of this machine's clock.
        /// </summary>
        public static DateTime LocalSystemUtcTime
        {
            get { return DateTime.UtcNow; }
        }
    }
}
