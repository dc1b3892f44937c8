namespace QUAREVIA.Framework.Core.TimeContract
{
    using System;

    /// <summary>
    /// The time zone in which the application shows times.
    /// </summary>
    public interface ITimeZoneManager
    {
        /// <summary>
        /// Offset of the display time zone from UTC.
        /// </summary>
        TimeSpan GetTimeZoneOffset();
    }
}
