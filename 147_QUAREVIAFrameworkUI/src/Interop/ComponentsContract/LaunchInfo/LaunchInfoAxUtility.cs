using System.Globalization;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo
{
    /// <summary>
    /// Reads symbols from a launch info and formats it for the log.
    /// </summary>
    public static class LaunchInfoAxUtility
    {
        /// <summary>
        /// Returns the proposed symbol, or the text when no symbol is proposed.
        /// </summary>
        public static string GetSymbolFromLaunchInfo(this ILaunchInfoAx launchInfo)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(launchInfo, "launchInfo");
            return string.IsNullOrEmpty(launchInfo.ProposedSymbol) ? launchInfo.Text : launchInfo.ProposedSymbol;
        }

        /// <summary>
        /// Returns the text (the full symbol), or the proposed symbol when there is no text.
        /// </summary>
        public static string GetFullSymbolFromLaunchInfo(this ILaunchInfoAx launchInfo)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(launchInfo, "launchInfo");
            return string.IsNullOrEmpty(launchInfo.Text) ? launchInfo.ProposedSymbol : launchInfo.Text;
        }

        /// <summary>
        /// Formats all fields of a launch info; "null" for no launch info.
        /// </summary>
        public static string LaunchInfoAxToString(this ILaunchInfoAx launchInfo)
        {
            if (launchInfo == null)
            {
                return "null";
            }

            return string.Format(
                CultureInfo.InvariantCulture,
                "Text: '{0}', ProposedSymbol: '{1}', GatewayAccountId: {2}, Price: {3}, ClientOrderId: '{4}'",
                launchInfo.Text,
                launchInfo.ProposedSymbol,
                launchInfo.GatewayAccountId,
                launchInfo.Price,
                launchInfo.ClientOrderId);
        }
    }
}
