using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract.Enablement;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.Enablement
{
    /// <summary>
    /// Builds the text of the "Request Enablement" command. Ids keep the order of the input list,
    /// and duplicates are not removed.
    /// </summary>
    internal sealed class EnablementQuery
    {
        /// <summary>
        /// Enablement request template. {0} - indicates request, {1} - indicates minimum refresh interval, {2} indicates optional info.
        /// </summary>
        private const string ENABLEMENT_REQUEST_TEMPLATE = "Request Enablement {0} {1} {2}";

        /// <summary>
        /// Enablement id low level info template. {0} - indicates group number, {1} - indicates bit number.
        /// </summary>
        private const string ENABLEMENT_PAIR_TEMPLATE = "group {0} bit {1}";

        /// <summary>
        /// Builds a query with the specified enablement ids (low level).
        /// </summary>
        /// <param name="enablementIds">The collection of QUAREVIA IC enablement ids.</param>
        /// <param name="dataUpdateMode">The data update mode.</param>
        /// <returns>The query</returns>
        public static string Build(IList<EnablementId> enablementIds, DataUpdateMode dataUpdateMode)
        {
            return Build(convertToString(enablementIds), dataUpdateMode);
        }

        /// <summary>
        /// Builds a query with the specified enablement ids (low level).
        /// </summary>
        /// <param name="enablementIds">The collection of QUAREVIA IC enablement ids.</param>
        /// <param name="updatePeriod">The update period in milliseconds.</param>
        /// <returns>The query.</returns>
        public static string Build(IList<EnablementId> enablementIds, uint updatePeriod)
        {
            return Build(convertToString(enablementIds), updatePeriod);
        }

        /// <summary>
        /// Builds a query with the specified enablement ids.
        /// </summary>
        /// <param name="enablementIds">The collection of QUAREVIA IC enablement ids.</param>
        /// <param name="dataUpdateMode">The data update mode.</param>
        /// <returns>The query.</returns>
        public static string Build(IList<string> enablementIds, DataUpdateMode dataUpdateMode)
        {
            // The optional-info slot is empty here, which leaves a trailing space at the end of
            // the query text.
            return String.Format(ENABLEMENT_REQUEST_TEMPLATE, generateEnablementIdsStatement(enablementIds), CdpQueryUtility.GetNotificationModeStatement(dataUpdateMode), string.Empty);
        }

        /// <summary>
        /// Builds a query with the specified enablement ids.
        /// </summary>
        /// <param name="enablementIds">The collection of QUAREVIA IC enablement ids.</param>
        /// <param name="updatePeriod">The update period in milliseconds.</param>
        /// <returns>The query</returns>
        public static string Build(IList<string> enablementIds, uint updatePeriod)
        {
            // A period is only meaningful in interval mode, so the mode is fixed and the caller's
            // period fills the optional-info slot.
            const DataUpdateMode updateMode = DataUpdateMode.OnInterval;

            // For example, ids "a","b" with period 500 give "Request Enablement a, b <interval
            // statement> 500".
            return String.Format(ENABLEMENT_REQUEST_TEMPLATE, generateEnablementIdsStatement(enablementIds), CdpQueryUtility.GetNotificationModeStatement(updateMode), updatePeriod);
        }

        private static string generateEnablementIdsStatement(IEnumerable<string> enablementIds)
        {
            // Ids are joined with ", "; an empty list would give an empty id statement, which is
            // why callers reject empty lists.
            return string.Join(", ", new List<string>(enablementIds).ToArray());
        }

        private static IList<string> convertToString(IEnumerable<EnablementId> enablementIds)
        {
            var enablementIdsAsString = new List<string>();

            foreach (var enablementId in enablementIds)
            {
                // For example, Group 3 and Bit 7 give "group 3 bit 7".
                enablementIdsAsString.Add(String.Format(ENABLEMENT_PAIR_TEMPLATE, enablementId.Group, enablementId.Bit));
            }

            return enablementIdsAsString;
        }
    }
}
