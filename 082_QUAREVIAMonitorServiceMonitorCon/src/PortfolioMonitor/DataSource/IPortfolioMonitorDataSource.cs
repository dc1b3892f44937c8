/*
 * Data behind the portfolio monitor: a DataTable, read-only column and row collections, filtered
 * and unfiltered row sequences with filter data, and cell lookup by column and row objects or by
 * indexes. It also answers content questions about studies, charts, indicator columns, pending
 * data requests and price alerts, and supplies drag-drop info for placing and modifying orders.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface IPortfolioMonitorDataSource
    {
        DataTable DataTable { get; }

        ReadOnlyCollection<IPortfolioMonitorColumn> Columns { get; }

        ReadOnlyCollection<IPortfolioMonitorRow> Rows { get; }

        IList<string> GetFilteredInstruments(Guid filterId);

        IEnumerable<IPortfolioMonitorRow> FilteredRows { get; }

        IEnumerable<IPortfolioMonitorRow> UnfilteredRows { get; }

        IList<IFilterData> FiltersData { get; }

        bool HasActiveFilters { get; }

        IPortfolioMonitorCell GetCell(IPortfolioMonitorColumn column, IPortfolioMonitorRow row);

        /// <summary>
        /// Index lookup takes the row index first and then the column index, the reverse of the
        /// object overload above and of the virtual table's GetCell(col, row).
        /// </summary>
        IPortfolioMonitorCell GetCell(int rowIndex, int columnIndex);

        /// <summary>
        /// The hint is nullable, so a cell may have no price display hint.
        /// </summary>
        Nullable<PriceDisplayHint> GetCellPriceDisplayHint(IPortfolioMonitorColumn column, IPortfolioMonitorRow row);

        IList<IPortfolioMonitorRow> CollectRowsWithActiveConditions(bool forRowsMatchedFilters, IPortfolioMonitorColumn column);

        IList<Pair<string, int>> CollectOutputActiveConditionsCount(IPortfolioMonitorColumn column);

        bool ContainsStudies { get; }

        bool ContainsCharts { get; }

        bool ContainsIndicatorColumns { get; }

        bool IsDataInRequest { get; }

        bool HasPriceAlertEnablements { get; }

        /// <summary>
        /// ContainsIndicatorForAlert accepts a chart id, a study indicator key, a row or a column;
        /// the flag chooses whether outputs count as well.
        /// </summary>
        bool ContainsIndicatorForAlert(ChartId chartId, bool toCheckOutputs);

        bool ContainsIndicatorForAlert(StudyIndicatorKey indicatorKey, bool toCheckOutputs);

        bool ContainsIndicatorForAlert(IPortfolioMonitorRow row, bool toCheckOutputs);

        bool ContainsIndicatorForAlert(IPortfolioMonitorColumn column, bool toCheckOutputs);

        bool ContainsOutputForAlert(IPortfolioMonitorCell cell, IPortfolioMonitorColumn column);

        /// <summary>
        /// Condition alert checks take either a column alone or a cell with its column.
        /// </summary>
        bool ContainsConditionsForAlert(IPortfolioMonitorColumn column);

        bool ContainsConditionsForAlert(IPortfolioMonitorCell cell, IPortfolioMonitorColumn column);

        IEnumerable<IPortfolioMonitorColumn> GetColumns(ColumnTypeFilter columnTypeFilter);

        ITradingDragDropInfo ModifyOrderDragDropInfo { get; }

        ITradingDragDropInfo PlaceOrderDragDropInfo { get; }

        bool GetDetailedDomButtonState(IPortfolioMonitorCell cell);

        DomCompressionMode GetDomCompressionMode(IPortfolioMonitorCell cell);
    }
}
