/*
 * Builds the text of an ExpressionData request by filling a fixed eleven-slot template, in slot
 * order. The slots come from the expression list, the window and the fields of a
 * TimeSeriesSpecification, each turned into a clause by CdpQueryUtility. The notification mode is
 * not read from the specification but derived from its recalculation mode.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using System.Collections.Generic;
using System.Text;

namespace QUAREVIA.Framework.Service.CdpClient.Expression
{
    internal static class ExpressionQuery
    {
        /// <summary>
        /// Slots {5}{6} and {8}{9} have no space between them, and slot {6} gets its leading space
        /// from generateSalesConditionStatement. The argument order in Build must stay aligned with
        /// these slot numbers.
        /// </summary>
        private const string LABEL_REQUEST_TEMPLATE = "Request ExpressionData For {0} {1} {2} {3} {4} {5}{6} {7} {8}{9} {10}";

        public static string Build(IList<string> expressions, TimeSeriesSpecification timeSeriesSpecification, int offset, uint lookbackRange)
        {
            // When the recalculation mode equals NoUpdates(), one notification per changed
            // server-side record is requested. Any other mode gets one notification per update
            // period.
            DataUpdateMode dataUpdateMode = timeSeriesSpecification.RecalculationMode == RecalculationMode.NoUpdates()
                ? DataUpdateMode.OneForEachChangedServerSideRecord
                : DataUpdateMode.OneInUpdatePeriod;

            return string.Format(LABEL_REQUEST_TEMPLATE,
                generateExpressionStatement(expressions),
                CdpQueryUtility.GetTimeIntervalStatement(timeSeriesSpecification.TimeInterval, timeSeriesSpecification.Continuation),
                CdpQueryUtility.GetContinuationEqualizeStatement(timeSeriesSpecification.Continuation),
                CdpQueryUtility.GetSessionsStatement(timeSeriesSpecification.SessionSpecification),
                CdpQueryUtility.GetLookbackRangeStatement(offset, lookbackRange),
                CdpQueryUtility.GetTickFiltersStatement(timeSeriesSpecification.TickFilters),
                generateSalesConditionStatement(timeSeriesSpecification.SalesCondition),
                CdpQueryUtility.GetRecalculationModeStatement(timeSeriesSpecification.RecalculationMode),
                CdpQueryUtility.GetScaleModeStatement(timeSeriesSpecification.PriceScale),
                CdpQueryUtility.GetDailyBarCloseStatement(timeSeriesSpecification.ClosePriceMode),
                CdpQueryUtility.GetNotificationModeStatement(dataUpdateMode));
        }

        private static string generateExpressionStatement(IList<string> expressions)
        {
            StringBuilder expressionsStatementBuilder = new StringBuilder();
            // The first element is written without a separator and the loop starts at index 1. For
            // two expressions the result is 'S0', 'S1', where each S is what GetSymbolStatement
            // returns for that expression.
            expressionsStatementBuilder.AppendFormat("'{0}'", CdpQueryUtility.GetSymbolStatement(expressions[0]));
            for (int expressionIndex = 1; expressionIndex < expressions.Count; expressionIndex++)
            {
                expressionsStatementBuilder.AppendFormat(", '{0}'", CdpQueryUtility.GetSymbolStatement(expressions[expressionIndex]));
            }

            return expressionsStatementBuilder.ToString();
        }

        private static string generateSalesConditionStatement(SalesCondition salesCondition)
        {
            string salesConditionStatement = CdpQueryUtility.GetSalesConditionStatement(salesCondition);
            // An empty clause yields nothing, so slot {6} adds no stray space. A non-empty clause
            // is prefixed with a space to separate it from slot {5}.
            if (salesConditionStatement == string.Empty)
                return string.Empty;
            return " " + salesConditionStatement;
        }
    }
}
