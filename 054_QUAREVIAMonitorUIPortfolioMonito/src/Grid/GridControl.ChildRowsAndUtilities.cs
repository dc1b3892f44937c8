/*
 * Part of the grid control that handles row expand/collapse and Dom-row commands, plus helpers for
 * cell actions, editor sizing, best-fit and selection contexts. Row commands start from the
 * selected parent rows and keep only top-level rows whose symbol is tradable or not found. They
 * run between BeginUpdate and EndUpdate so the grid updates once. The rows are not changed here:
 * expand and collapse raise RowStateButtonClicked, and Dom-row commands raise a command execution
 * request, leaving the work to subscribers. Other helpers decide whether a working-orders cell
 * opens the default double-click view or its stacked orders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Resources;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.ComponentsContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Common.PaintCustomization;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Layout;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility.CellEditors;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility.CellEditors.Symbol;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility.Context;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Serializing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    internal sealed partial class GridControl : GridTable, IGridControl, IArchiveSerializable
    {
        /// <summary>
        /// Working-orders button widths, listed in max, middle, min order.
        /// </summary>
        private static readonly List<int> _workingOrdersButtonValidWidth = new List<int> { WORKING_ORDERS_ICON_MAX_WIDTH, WORKING_ORDERS_ICON_MIDDLE_WIDTH, WORKING_ORDERS_ICON_MIN_WIDTH };

        /// <summary>
        /// Returns a data-source column only for a selected leaf band, one with no child bands; a
        /// parent band or no selection gives null.
        /// </summary>
        private IPortfolioMonitorColumn getSelectedColumn()
        {
            IPortfolioMonitorColumn result = null;
            GridBand band = _gridView.SelectedBand;
            if (band != null && band.Children.Count == 0)
                result = GetDataSourceColumn(band);
            return result;
        }

        private void processAddOrRemoveDomRowsCommand(MonitorCommand command)
        {
            // Does nothing unless row-header custom buttons are shown, the same gate used for
            // expand and collapse.
            if (!_gridView.OptionsView.ShowRowHeaderCustomButtons)
                return;
            BeginUpdate();
            try
            {
                foreach (IPortfolioMonitorRow row in GetSelectedParentRows())
                {
                    if (canRowHaveChildRows(row))
                        addOrRemoveDomRows(row, command);
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Makes no change itself: it raises a command execution request carrying the context built
        /// for this row with a null second argument.
        /// </summary>
        private void addOrRemoveDomRows(IPortfolioMonitorRow dataSourceRow, MonitorCommand command)
        {
            if (dataSourceRow == null)
                return;
            raiseCommandExecutionRequested(command, getCellContext(dataSourceRow, null));
        }

        private void processExpandOrCollapseRowCommand(MonitorCommand command)
        {
            if (!_gridView.OptionsView.ShowRowHeaderCustomButtons)
                return;
            BeginUpdate();
            try
            {
                IEnumerable<IPortfolioMonitorRow> parentRows = GetSelectedParentRows();
                foreach (IPortfolioMonitorRow row in parentRows)
                {
                    if (canRowHaveChildRows(row))
                        expandOrCollapseRow(row, command);
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Only top-level rows (ParentRow null) qualify, and only when the symbol is enabled for
        /// trading or its resolve state is NotFound; an untradable symbol in any other resolve
        /// state is excluded.
        /// </summary>
        private static bool canRowHaveChildRows(IPortfolioMonitorRow row)
        {
            return row != null && row.ParentRow == null
                && (row.SymbolSpecification.IsSymbolEnabledForTrading()
                || row.SymbolSpecification.ResolveState == ResolveState.NotFound);
        }

        private void collapseAllRows()
        {
            BeginUpdate();
            try
            {
                // Child rows are mapped to their parents first, so every top-level row in the data
                // source is collapsed once.
                foreach (IPortfolioMonitorRow row in getParentRows(_dataSource.Rows))
                    expandOrCollapseRow(row, MonitorCommand.CollapseRow);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Maps each row to its parent, or to itself when it is top-level, and the HashSet drops
        /// repeats; e.g. a parent and two of its children give that parent once.
        /// </summary>
        private static IEnumerable<IPortfolioMonitorRow> getParentRows(IEnumerable<IPortfolioMonitorRow> rows)
        {
            var dataSourceRows = new HashSet<IPortfolioMonitorRow>();
            foreach (IPortfolioMonitorRow row in rows)
            {
                IPortfolioMonitorRow parentRow = row.ParentRow ?? row;
                dataSourceRows.Add(parentRow);
            }
            return dataSourceRows;
        }

        private void expandOrCollapseRow(IPortfolioMonitorRow dataSourceRow, MonitorCommand command)
        {
            // Skips null rows and rows already in the requested state, because the event raised
            // below carries only the row and no target state; e.g. ExpandRow on a row that is not
            // collapsed returns here.
            if (dataSourceRow == null
                || command == MonitorCommand.ExpandRow && !dataSourceRow.IsCollapsed
                || command == MonitorCommand.CollapseRow && dataSourceRow.IsCollapsed)
            {
                return;
            }
            onRowStateButtonClicked(dataSourceRow);
        }

        private void onRowStateButtonClicked(IPortfolioMonitorRow row)
        {
            var e = new DataEventArgs<IPortfolioMonitorRow>(row);
            EventsHelper.InvokeEventHandler(RowStateButtonClicked, this, e);
        }

        /// <summary>
        /// Unhooks the mouse-down handler from each cached button before clearing, so dropped
        /// buttons no longer call back into this control.
        /// </summary>
        private void clearEditorButtonsCache()
        {
            foreach (var editorButton in _cellEditorButtons.Values)
                editorButton.MouseDown -= onTradingButtonMouseDown;
            _cellEditorButtons.Clear();
        }

        #region Utility Methods

        /// <summary>
        /// Opens the default view only for actionable cells. On a working-orders column, it also
        /// requires the cell to be non-stacked with at least one order, all of them output-price
        /// orders.
        /// </summary>
        private static bool shouldOpenDefaultDoubleClickView(ViewAreaInfo viewAreaInfo)
        {
            return mayPerformCellAction(viewAreaInfo) &&
                   (viewAreaInfo.Column == null ||
                    !viewAreaInfo.Column.Match(ColumnTypeFilter.WorkingOrdersColumnFilter) ||
                    shouldOpenDefaultDoubleClickViewForWorkingOrderColumn(viewAreaInfo));
        }

        private static bool shouldOpenDefaultDoubleClickViewForWorkingOrderColumn(ViewAreaInfo viewAreaInfo)
        {
            var cell = viewAreaInfo.Cell as IWorkingOrderTradingCell;
            if (cell == null)
                return false;

            if (cell.IsStackedOrder
                || cell.OrdersCount == 0
                || !cell.HasOnlyOutputPriceOrders)
            {
                return false;
            }

            return true;
        }

        private static bool shouldShowStackedOrders(ViewAreaInfo viewAreaInfo)
        {
            if (!mayPerformCellAction(viewAreaInfo))
                return false;

            var cell = viewAreaInfo.Cell as IWorkingOrderTradingCell;
            if (cell == null)
                return false;

            // Stacked or out-of-view cells always show stacked orders, and so does a click on
            // button index 2 when inside-market orders exist. Otherwise they show only when orders
            // exist and not all are output-price orders. So for a plain cell with orders, exactly
            // one of this and the default double-click view applies.
            if (!cell.IsStackedOrder && !cell.IsOutOfViewOrdersDisplayMode &&
                    (!cell.IsInsideMarketOrdersExist || viewAreaInfo.Button == null || viewAreaInfo.Button.Index != 2))
                return (!cell.HasOnlyOutputPriceOrders && cell.OrdersCount > 0);

            return true;
        }

        /// <summary>
        /// A cell action needs a pointed row whose symbol is Resolved and a cell whose status is
        /// not MarketNotRunningOrNotResolved.
        /// </summary>
        private static bool mayPerformCellAction(ViewAreaInfo viewAreaInfo)
        {
            return viewAreaInfo.PointedRow != null &&
                viewAreaInfo.PointedRow.SymbolSpecification.ResolveState == ResolveState.Resolved &&
                viewAreaInfo.Cell != null &&
                !(viewAreaInfo.Cell.CellState.Status == MonitorCellStatus.MarketNotRunningOrNotResolved);
        }

        private void updateBoundsOfActivatingEditor(DevExpress.XtraEditors.BaseEdit editor)
        {
            // Only with slim row auto height can an activated text editor be shorter than its
            // minimum, so other layouts are left untouched.
            if (!_gridView.OptionsView.UseSlimRowAutoHeight)
                return;

            DevExpress.XtraEditors.ViewInfo.TextEditViewInfo viewInfo = editor.GetViewInfo() as DevExpress.XtraEditors.ViewInfo.TextEditViewInfo;
            if (viewInfo == null || !viewInfo.AllowDrawText || !viewInfo.AllowMaskBox)
                return;

            int minHeight = editor.CalcMinHeight();
            if (editor.Height >= minHeight)
                return;

            if (editor.BorderStyle != DevExpress.XtraEditors.Controls.BorderStyles.Simple)
            {
                editor.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
                // A simple border can lower the minimum height, so it is recomputed; if the editor
                // now fits, heightDiff is zero and nothing moves.
                minHeight = editor.CalcMinHeight();
            }

            var newHeight = Math.Max(minHeight, editor.Height);
            var heightDiff = newHeight - editor.Height;
            if (heightDiff <= 0)
                return;

            // Width grows by the same amount as height, and the editor shifts up and left by half
            // of it; e.g. height 16 with minimum 20 gives +4 to both and an offset of -2.
            editor.Size = new Size(editor.Width + heightDiff, newHeight);
            var newLocation = editor.Location;
            var offset = -(heightDiff + 1) / 2;
            newLocation.Offset(offset, offset);
            editor.Location = newLocation;
        }

        private void onTextCellEditorCustomCalcBestFitSize(object sender, CustomCalcBestFitSizeEventArgs e)
        {
            // Only price cells are resized. For them, the measured width becomes
            // GetTotalWidthWithOverhang of that width, the special-symbol width and the right
            // overhang for the paint font, and IsHandled marks the size as final.
            if (!(e.EditValue is IPriceCell))
                return;

            var viewInfo = (GridViewInfoMonitor)_gridView.GetViewInfo();
            Font font = e.PaintAppearance.GetFont();
            int specialSymbolWidth = viewInfo.GetSpecialSymbolWidth(font);
            int rightOverhang = GridViewInfoMonitor.GetRightOverhang(font);
            e.Size = new Size(
                GridViewInfoMonitor.GetTotalWidthWithOverhang(e.Size.Width, specialSymbolWidth, rightOverhang),
                e.Size.Height);
            e.IsHandled = true;
        }

        /// <summary>
        /// Lazily yields the visual-parameter context of each selected row, skipping rows that have
        /// none.
        /// </summary>
        private IEnumerable<IVisualParametersContext> getSelectedRowContexts()
        {
            foreach (IPortfolioMonitorRow dataSourceRow in GetDataSourceRows(_gridView.SelectedRows))
            {
                if (dataSourceRow.Context != null)
                    yield return dataSourceRow.Context;
            }
        }

        private IEnumerable<IVisualParametersContext> getSelectedSymbolCellContexts()
        {
            // Yields nothing when there is no symbol column; otherwise yields the context of each
            // selected symbol cell whose cell provides one.
            IPortfolioMonitorColumn symbolColumn = GetSymbolDataSourceColumn();
            if (symbolColumn == null)
                yield break;

            foreach (IPortfolioMonitorRow dataSourceRow in GetDataSourceRows(SelectedSymbolCellRowHandles))
            {
                var provider = _dataSource.GetCell(symbolColumn, dataSourceRow) as IVisualParametersContextProvider;
                if (provider != null && provider.Context != null)
                    yield return provider.Context;
            }
        }

        private void onGridViewStartingMouseSelection(object sender, GridCellCancelEventArgs e)
        {
            // Mouse range selection may start only in the row headers or the symbol column.
            e.Cancel = !IsRowHeadersOrSymbolColumn(e.Cell.Column);
        }

        private void onGridViewBestFitBandRequested(object sender, BestFitBandRequestedEventArgs e)
        {
            // Sizes from the first column of the band, or of its first child band when it has
            // children, and passes that flag on to the layout manager.
            var gridColumn = (e.Band.HasChildren) ? e.Band.Children[0].Columns[0] : e.Band.Columns[0];
            _layoutManager.SizeColumnsToFit(gridColumn, e.Band.HasChildren);
            e.IsHandled = true;
        }

        private static GridBand getTopLevelParentBand(BandedGridColumn gridColumn)
        {
            // Climbs ParentBand links to the band that has no parent; the column must have an
            // owner band.
            GridBand parentBand = gridColumn.OwnerBand;
            while (parentBand.ParentBand != null)
                parentBand = parentBand.ParentBand;
            return parentBand;
        }

        private void onSymbolEditorClosed(object sender, DevExpress.XtraEditors.Controls.ClosedEventArgs e)
        {
            // A Normal popup close commits the editor through CloseEditor, an Immediate close
            // hides it through HideEditor, and other close modes leave it as is.
            switch (e.CloseMode)
            {
                case DevExpress.XtraEditors.PopupCloseMode.Normal:
                    _gridView.CloseEditor();
                    break;

                case DevExpress.XtraEditors.PopupCloseMode.Immediate:
                    _gridView.HideEditor();
                    break;
            }
        }

        #endregion

    }
}
