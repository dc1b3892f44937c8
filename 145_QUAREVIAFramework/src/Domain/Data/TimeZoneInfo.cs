using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Finds time zones by their Windows ids also where the system knows them only by their IANA
    /// ids (as on Linux under Mono), and converts times to them.
    /// </summary>
    public static class TimeZoneInfo
    {
        private static readonly Dictionary<string, string> _ianaIdsByWindowsId = new Dictionary<string, string>
        {
            { "Central Standard Time", "America/Chicago" },
        };

        /// <summary>
        /// Finds a time zone by its id; a Windows id the system does not know is looked up by its
        /// IANA id.
        /// </summary>
        /// <exception cref="TimeZoneNotFoundException">The time zone is not known.</exception>
        public static System.TimeZoneInfo FindSystemTimeZoneById(string id)
        {
            try
            {
                return System.TimeZoneInfo.FindSystemTimeZoneById(id);
            }
            catch (TimeZoneNotFoundException)
            {
                string ianaId;
                if (id == null || !_ianaIdsByWindowsId.TryGetValue(id, out ianaId))
                    throw;
                return System.TimeZoneInfo.FindSystemTimeZoneById(ianaId);
            }
        }

        /// <summary>
        /// Converts a UTC time to the time of the time zone.
        /// </summary>
        public static DateTime ConvertTimeFromUtc(DateTime utcTime, System.TimeZoneInfo timeZone)
        {
            return System.TimeZoneInfo.ConvertTimeFromUtc(utcTime, timeZone);
        }
    }
}
