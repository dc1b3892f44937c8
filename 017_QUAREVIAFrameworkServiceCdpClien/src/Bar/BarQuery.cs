/*
 * Builds the text of a CDP "Request Newbars" query for a symbol and bar specification. The range
 * is either a lookback count or a time range. The column list is the BarParameter names joined
 * with commas, computed once in the static constructor. The other clauses come from
 * CdpQueryUtility helpers fed from the specification.
 */
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Bar;

namespace QUAREVIA.Framework.Service.CdpClient.Bar
{
    static class BarQuery
    {
        public static string Build(string legacySymbol, BarSpecification barSpecification, uint lookbackRange)
        {
            // GetLookbackRangeStatement receives 0 as its first argument and the requested count
            // as its second.
            return buildCdpQuery(CdpQueryUtility.GetSymbolStatement(legacySymbol), barSpecification, 
                                 CdpQueryUtility.GetLookbackRangeStatement(0, lookbackRange));
        }

        public static string Build(string legacySymbol, BarSpecification barSpecification, ITimeRange timeRange)
        {
            return buildCdpQuery(CdpQueryUtility.GetSymbolStatement(legacySymbol), barSpecification, 
                                 CdpQueryUtility.GetTimeRangeStatement(timeRange));
        }

        /// <summary>
        /// The legacySymbol parameter here already holds the symbol statement, not the raw symbol.
        /// </summary>
        static string buildCdpQuery(string legacySymbol, BarSpecification barSpecification, string range)
        {
            // Placeholders: {0} column list, {1} symbol statement inside quotes, {2} time
            // interval, {3} range, {4} tick filters, {5} scale mode and {6} notification mode.
            return string.Format(BAR_REQUEST_TEMPLATE, BarParameterStatement, legacySymbol,
                                 CdpQueryUtility.GetTimeIntervalStatement(barSpecification.TimeInterval), range,
                                 CdpQueryUtility.GetTickFiltersStatement(barSpecification.TickFilters),
                                 CdpQueryUtility.GetScaleModeStatement(barSpecification.PriceScale),
                                 CdpQueryUtility.GetNotificationModeStatement(barSpecification.DataUpdateMode));
        }

        static string generateBarParameterStatement()
        {
            // For BarParameter this gives "Time, Open, Close, High, Low, Volume" in declaration
            // order, and BarDataMapper relies on that order for its column indexes.
            var enumItemNames = System.Enum.GetNames(typeof(BarParameter));
            return string.Join(", ", enumItemNames);
        }

        const string BAR_REQUEST_TEMPLATE = "Request Newbars {0} for '{1}' {2} {3} {4} {5} {6}";

        internal static readonly string BarParameterStatement;

        /// <summary>
        /// The static constructor runs before the first Build call, so the column statement is
        /// always ready.
        /// </summary>
        static BarQuery()
        {
            BarParameterStatement = generateBarParameterStatement();
        }
    }
}
