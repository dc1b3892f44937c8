using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using static QUAREVIA.Framework.Service.CdpClient.CdpQueryUtility;

namespace QUAREVIA.Framework.Service.CdpClient.TickSizeInfo
{
    /// <summary>
    /// Defines tick size info request query fields.
    /// </summary>
    internal static class TickSizeInfoQuery
    {
        /// <summary>
        /// Sent literally in place of a column list when no TickInfo flags are given.
        /// </summary>
        private const string ALL_AVAILABLE_ATTRIBUTES = "all";
        private const string TICKSIZE_INFO_REQUEST_TEMPLATE = "Request TickSizeInfo {0} for '{1}'";

        /// <summary>
        /// Provides request string for getting tick size info for legacy symbol.
        /// </summary>
        /// <param name="legacySymbol">Legacy symbol name.</param>
        /// <param name="tickInfo">Requested tick info columns.</param>
        /// <returns>CDP tick size info request.</returns>
        public static string Build(string legacySymbol, TickInfo tickInfo)
        {
            // Result has the form "Request TickSizeInfo <columns> for '<symbol statement>'".
            return string.Format(TICKSIZE_INFO_REQUEST_TEMPLATE, getRequestedColumns(tickInfo), GetSymbolStatement(legacySymbol));
        }

        /// <summary>
        /// Provides request string for getting tick size info for legacy symbol.
        /// </summary>
        /// <param name="legacySymbol">Legacy symbol name.</param>
        /// <returns>CDP tick size info request.</returns>
        public static string Build(string legacySymbol)
        {
            return string.Format(TICKSIZE_INFO_REQUEST_TEMPLATE, ALL_AVAILABLE_ATTRIBUTES, GetSymbolStatement(legacySymbol));
        }

        /// <summary>
        /// No None check here; TickSizeInfoProvider rejects None before calling Build.
        /// </summary>
        private static string getRequestedColumns(TickInfo tickInfo)
        {
            return GetTickInfoStatement(tickInfo);
        }
    }
}
