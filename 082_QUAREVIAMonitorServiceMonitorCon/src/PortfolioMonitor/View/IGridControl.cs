using System;
using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;

using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Grid view of the monitor: rows, columns, sorting, focus, drag and drop and menu state.
    /// </summary>
    public interface IGridControl
    {
        /// <summary>
        /// This event is raised when a new symbol has been entered.
        /// </summary>
        event EventHandler<SymbolEnteredEventArgs> SymbolEntered;

        /// <summary>
        /// This event is raised when a data of focused cell has been changed.
        /// </summary>
        event EventHandler<EventArgs> FocusedCellDataChanged;

        /// <summary>
        /// This event is raised when the selected box column was changed.
        /// </summary>
        event EventHandler<SelectedColumnChangedEventArgs> SelectedColumnChanged;

        /// <summary>
        /// This event is raised when <see cref="GridControl"/> is about to show context menu.
        /// </summary>
        event EventHandler<DataEventArgs<MonitorContextInfo>> PrepareMenuData;

        /// <summary>
        /// This event is raised when the sorting type has been changed.
        /// </summary>
        event EventHandler<DataEventArgs<IEnumerable<IPortfolioMonitorRow>>> SortingTypeChanged;

        /// <summary>
        /// This event is raised when drag drop of portfolio monitor rows have been completed.
        /// </summary>
        event EventHandler<DragDropPortfolioMonitorRowsEventArgs> DragDropRowsCompleted;

        /// <summary>
        /// This event is raised when a row states button has been clicked.
        /// </summary>
        event EventHandler<DataEventArgs<IPortfolioMonitorRow>> RowStateButtonClicked;

        /// <summary>
        /// Raised when the grid style has changed.
        /// </summary>
        event EventHandler<EventArgs> GridStyleChanged;

        /// <summary>
        /// Gets the data which is used for sorting.
        /// </summary>
        SortingData SortingData { get; }

        /// <summary>
        /// Gets value which defines column grouping style.
        /// </summary>
        ColumnGroupStyle GroupStyle { get; }

        /// <summary>
        /// Data of the focused cell; FocusedCellDataChanged is raised when it changes.
        /// </summary>
        FocusedCellData FocusedCellData { get; }

        IDragDrop<IPortfolioMonitorColumn, IPortfolioMonitorRow> CellDragDrop { get; }


        /// <summary>
        /// Sets available portfolios.
        /// </summary>
        void SetPortfolios(IList<string> portfolios);

        /// <summary>
        /// Sets available order fill effects.
        /// </summary>
        void SetOrderFillEffectValues(IEnumerable<OrderFillEffect> orderFillEffects);

        /// <summary>
        /// Sets availability of analytics menu items.
        /// </summary>
        void SetAnalyticsMenuItemsVisibility(bool analyticsMenuItemsVisibile);

        /// <summary>
        /// Sets availability of Label menu items.
        /// </summary>
        void SetLabelMenuItemsVisibility(bool labelMenuItemsVisibile);

        /// <summary>
        /// Sets availability of Trading menu items.
        /// </summary>
        void SetTradingMenuItemsVisibility(bool tradingMenuItemsVisible);

        /// <summary>
        /// Sets availability of Save to template menu item.
        /// </summary>
        void SetCanSaveToTemplate(bool canSave);

        /// <summary>
        /// Sets columns order.
        /// </summary>
        void SetColumnsOrder(IEnumerable<IPortfolioMonitorColumn> columns);

        /// <summary>
        /// Returns collection of visible rows on the current page.
        /// </summary>
        IList<IPortfolioMonitorRow> GetVisibleRows();

        /// <summary>
        /// Returns collection of visible columns on the current page.
        /// </summary>
        IList<IPortfolioMonitorColumn> GetVisibleColumns();

        /// <summary>
        /// Returns ordered collection of output keys according to its mutual position on the chart.
        /// </summary>
        IList<StudyIndicatorKey> GetOutputsOrder();

        /// <summary>
        /// Returns ordered collection of chart ids according to its mutual position on the grid.
        /// </summary>
        IList<ChartId> GetChartsOrder();

        /// <summary>
        /// Activates row with the specified row index.
        /// </summary>
        void ActivateRow(int dataSourceRowIndex);

        /// <summary>
        /// Places focus on the first column and resets sorting.
        /// </summary>
        void MoveFocusToFirst();

        /// <summary>
        /// Returns true if column with specified column unique name is visible on screen.
        /// </summary>
        bool IsColumnVisibleOnScreen(string columnUniqueName);

        /// <summary>
        /// Returns true if row with specified index is visible on screen.
        /// </summary>
        bool IsRowVisibleOnScreen(int rowIndex);

        /// <summary>
        /// Returns true if column with specified uniqueColumnName is sorted.
        /// </summary>
        bool IsColumnSorted(string columnUniqueName);

        /// <summary>
        /// Returns bounds of cell of the specified row and column.
        /// </summary>
        Rectangle GetCellBounds(IPortfolioMonitorRow row, IPortfolioMonitorColumn col);

        /// <summary>
        /// Scrolls the window to the leftmost position.
        /// </summary>
        void ScrollToLeft();

        /// <summary>
        /// View of stacked orders.
        /// </summary>
        IStackedOrdersView StackedOrdersView { get; }

        bool AreTradeButtonsVisible { get; set; }

        bool AreRfqButtonsVisible { get; set; }

        /// <summary>
        /// Whether custom price cells can be edited in the grid.
        /// </summary>
        bool IsCustomPriceCellEditingAllowed { get; set; }

        /// <summary>
        /// Sets the visibility of the child rows.
        /// </summary>
        void SetChildRowsVisibility(bool areVisible);

        /// <summary>
        /// Informs the control of the current visual parameters group state.
        /// </summary>
        void SetVisualParametersGroupKnown(bool isKnown);

        /// <summary>
        /// Sets whether copied visual parameters exist or not.
        /// </summary>
        void SetCopiedVisualParametersExist(bool exist);

        /// <summary>
        /// Suspends control drawing.
        /// </summary>
        void SuspendDrawing();
        /// <summary>
        /// Resumes control drawing.  
        /// </summary>
        void ResumeDrawing();

        /// <summary>
        /// Persists currently focused column unique name and row symbol Id.
        /// </summary>
        void PersistFocusData();
        /// <summary>
        /// Restores persisted focus (column unique name and row symbol Id).
        /// Should be used after a portfolio has been rebuilt.
        /// </summary>
        void RestoreFocusData();

        /// <summary>
        /// Shows or hides the detailed DOM view button.
        /// </summary>
        void SetDetailedDomViewButtonVisibility(bool isVisible);

        /// <summary>
        /// Text and back colors the grid uses for a price cell at the given row and column.
        /// </summary>
        Color GetPriceCellTextColor(IPortfolioMonitorRow row, IPortfolioMonitorColumn column);
        Color GetPriceCellBackColor(IPortfolioMonitorRow row, IPortfolioMonitorColumn column);
    }
}
