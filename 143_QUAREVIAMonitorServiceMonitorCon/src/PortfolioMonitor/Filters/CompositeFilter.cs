/*
 * Evaluates one portfolio row against per-column condition matchers that are combined under a
 * single And or Or operator. For each filtered column, the cell value is fetched from the data
 * source and passed to each of that column's matchers; the value is left null when the cell has no
 * data. Evaluation stops at the first match under Or, or at the first miss under And.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Market.Service.VisualParametersContract.Matcher;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters
{
    /// <summary>
    /// Class represents a set of filters combined with the composite operator.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal sealed class CompositeFilter
    {
        /// <summary>
        /// Maps each column to its list of matchers. The dictionary reference passed by the caller
        /// is stored as it is.
        /// </summary>
        private readonly IDictionary<IPortfolioMonitorColumn, IList<IConditionMatcher>> _filters;

        public CompositeFilter(bool isActive, FilteringGroupOperator groupOperator, IDictionary<IPortfolioMonitorColumn, IList<IConditionMatcher>> filters)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(filters, "filters");

            IsActive = isActive;
            _filters = filters;
            Operator = groupOperator;
        }

        #region Properties

        public bool IsActive { get; private set; }

        public FilteringGroupOperator Operator { get; private set; }

        public IEnumerable<KeyValuePair<IPortfolioMonitorColumn, IList<IConditionMatcher>>> Filters { get { return _filters; } }

        #endregion

        #region Methods

        public bool IsFilterApplied(IPortfolioMonitorColumn column)
        {
            // True whenever the column has an entry, even if its matcher list is empty.
            return _filters.ContainsKey(column);
        }

        public bool Match(IPortfolioMonitorDataSource dataSource, IPortfolioMonitorRow row)
        {
            // An empty filter set matches no row, under either operator.
            if (_filters.Count == 0)
                return false;

            foreach (KeyValuePair<IPortfolioMonitorColumn, IList<IConditionMatcher>> filter in Filters)
            {
                IPortfolioMonitorCell monitorCell = dataSource.GetCell(filter.Key, row);
                object value = null;
                // Cells without data are still passed to the matchers, as a null value, rather
                // than skipped.
                if (monitorCell != null && monitorCell.CellState.HasData)
                    value = ((CellBase) monitorCell).CellValue;
                try
                {
                    foreach (IConditionMatcher matcher in filter.Value)
                    {
                        var isMatch = matcher.IsMatch(value);
                        if (isMatch && Operator == FilteringGroupOperator.Or)
                            return true;
                        if (!isMatch && Operator == FilteringGroupOperator.And)
                            return false;
                    }    
                }
                catch (System.FormatException)
                {
                    Log.Error("[CompositeFilter.Match] Invalid data in the cell. " +
                              "Column: {0}, Row: {1}, cell value type: {2}, cell value: {3}.",
                        filter.Key.GetSpecificationCaption(true), row.SymbolSpecification.FullSymbol,
                        (value == null ? "null" : value.GetType().ToString()), value);
                    // Logs the column, the symbol and the value's type for diagnosis, then
                    // rethrows the original exception.
                    throw;
                }
            }

            // Reached only when there was no early exit. Under And every matcher passed, so the
            // result is true; under Or none matched, so it is false. Example: Or with matcher
            // results false, false gives false.
            return (Operator == FilteringGroupOperator.And);
        }

        #endregion
    }
}
