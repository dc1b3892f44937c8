using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using System.Collections.Generic;
using System.Linq;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells
{
    /// <summary>
    /// Helpers shared by the numeric cells.
    /// </summary>
    internal static class NumericCellUtils
    {
        /// <summary>
        /// Returns the simple conditions of the context's conditional coloring that the value meets,
        /// for the cell tooltip. Empty when the context has no conditional coloring applied.
        /// </summary>
        public static ICollection<SimpleCondition> CreateSimpleConditionsData<T>(IMonitorVisualParametersContext context, T? value)
            where T : struct
        {
            if (context == null || !VisualParameters.IsGroupApplied(context.Parameters.ConditionalColoring))
                return new List<SimpleCondition>();

            return new ConditionalColoringMatcher(context.Parameters.ConditionalColoring).MatchAll(value).ToList();
        }
    }
}
