using System;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Converts between UTC and line time, the time of the market data line (US Central time).
    /// </summary>
    public static class TimeConverter
    {
        private const string LINE_TIME_ZONE_ID = "Central Standard Time";

        private static readonly System.TimeZoneInfo _lineTimeZone = TimeZoneInfo.FindSystemTimeZoneById(LINE_TIME_ZONE_ID);

        /// <summary>
        /// Converts a UTC time to line time.
        /// </summary>
        public static DateTime ConvertUtcToLineTime(DateTime utcTime)
        {
            return System.TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc), _lineTimeZone);
        }

        /// <summary>
        /// Converts a line time to UTC.
        /// </summary>
        public static DateTime ConvertLineTimeToUtc(DateTime lineTime)
        {
            return System.TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(lineTime, DateTimeKind.Unspecified), _lineTimeZone);
        }
    }
}
