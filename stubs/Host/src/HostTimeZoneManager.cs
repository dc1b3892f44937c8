// Stand-in for the native host application (not part of this code and not rebuilt): its time zone
// manager, which gives the offset of the time zone the user chose for displayed times (quarevia.ini).

using System;

using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.IniFileContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The display offset: the current UTC offset of the time zone that [HostStandIn] DisplayTimeZone
    /// names (a system time zone id; the machine's own zone when empty), read at each call so that a
    /// changed setting shows at once.
    /// </summary>
    public sealed class HostTimeZoneManager : ITimeZoneManager
    {
        private const string SECTION = "HostStandIn";
        private const string KEY = "DisplayTimeZone";

        private readonly IIniFile _iniFile;

        public HostTimeZoneManager(IIniFile iniFile)
        {
            _iniFile = QUAREVIAUtils.EnsureArgumentNotNull(iniFile, "iniFile");
        }

        /// <inheritdoc />
        public TimeSpan GetTimeZoneOffset()
        {
            string id = _iniFile.GetValue(SECTION, KEY, string.Empty);
            TimeZoneInfo zone = string.IsNullOrEmpty(id) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(id.Trim());
            return zone.GetUtcOffset(DateTime.UtcNow);
        }
    }
}
