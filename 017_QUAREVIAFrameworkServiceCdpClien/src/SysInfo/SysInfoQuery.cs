using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;
using static QUAREVIA.Framework.Service.CdpClient.CdpQueryUtility;

namespace QUAREVIA.Framework.Service.CdpClient.SysInfo
{
    /// <summary>
    /// Defines sys info request query fields.
    /// </summary>
    internal static class SysInfoQuery
    {
        private const string SYS_INFO_REQUEST_TEMPLATE = "request sysinfo {0} {1}";

        /// <summary>
        /// Provides request string for getting sys info.
        /// </summary>
        /// <param name="ids">Sys info ids collection.</param>
        /// <param name="dataUpdateMode">Sys info data update mode.</param>
        /// <returns>CDP request.</returns>
        public static string Build(SystemInfoIds ids,
            DataUpdateMode dataUpdateMode)
        {
            // Produces "request sysinfo <ids> <mode>", with both parts formatted by
            // CdpQueryUtility.
            return string.Format(SYS_INFO_REQUEST_TEMPLATE,
                GetSystemInfoIdsStatement(ids),                
                GetNotificationModeStatement(dataUpdateMode));
        }
    }
}
