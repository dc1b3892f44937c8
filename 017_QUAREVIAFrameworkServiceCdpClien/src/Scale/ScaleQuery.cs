/*
 * Formats ScaleInfo request text from a column list, a quoted symbol and a notification-mode
 * clause.
 */
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using System;

namespace QUAREVIA.Framework.Service.CdpClient.Scale
{
    internal static class ScaleQuery
    {
        private const string SCALE_REQUEST_TEMPLATE = "Request ScaleInfo {0} for '{1}' {2}";

        internal static readonly string ScaleDataParameterStatement;

        /// <summary>
        /// Computed once, on first use of the class, so every default request carries the same
        /// column list.
        /// </summary>
        static ScaleQuery()
        {
            ScaleDataParameterStatement = generateScaleParameterStatement();
        }

        public static string Build(string expression, DataUpdateMode dataUpdateMode)
        {
            return string.Format(SCALE_REQUEST_TEMPLATE, ScaleDataParameterStatement,
                CdpQueryUtility.GetSymbolStatement(expression), CdpQueryUtility.GetNotificationModeStatement(dataUpdateMode));
        }

        public static string Build(string expression, string requestedColumnList, DataUpdateMode dataUpdateMode)
        {
            // Uses the same template, but the caller's column text is inserted verbatim in place
            // of the default list.
            return string.Format(SCALE_REQUEST_TEMPLATE, requestedColumnList,
                CdpQueryUtility.GetSymbolStatement(expression), CdpQueryUtility.GetNotificationModeStatement(dataUpdateMode));
        }

        private static string generateScaleParameterStatement()
        {
            // Enum.GetNames returns names sorted by underlying value, joined here with ", ". The
            // column order therefore follows the enum values that ScaleDataMapper uses as indexes.
            string[] scaleParameterNames = Enum.GetNames(typeof(ScaleParameter));
            return string.Join(", ", scaleParameterNames);
        }
    }
}
