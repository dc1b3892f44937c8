/*
 * Turns grid positions (the focused cell, a given cell, or a point under the mouse) into
 * ViewAreaInfo records that say which kind of area was hit, and then maps those records to menu
 * types, tooltip types, MonitorContext values and MonitorContextInfo lists. Instance methods read
 * the grid through the base extension's GridControl and GridView: hit tests, the focused row and
 * column, the selected band and the selected rows. The static methods work only on a ViewAreaInfo
 * they are given. Data flows from a hit test through getAreaTypeForCell or GetAreaTypeForHeader
 * into a ViewAreaInfo, and then into one of the Convert methods or GetMonitorContext. The class
 * keeps no state of its own beyond what the base class holds.
 */
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Menu;
using QUAREVIA.Monitor.UI.PortfolioMonitor.ToolTip;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Utility
{
    /// <summary>
    /// Instance methods depend on the grid passed to the base constructor, so each result reflects
    /// that grid's view at the moment of the call.
    /// </summary>
    internal sealed class ViewAreaInfoProvider : GridControlExtension
    {
        public ViewAreaInfoProvider(GridControl gridControl) : base(gridControl)
        {
        }

        /// <summary>
        /// Returns null when the focused handle is not a data row or no column is focused;
        /// otherwise the result carries the current selection and no editor button.
        /// </summary>
        public ViewAreaInfo GetFocusedCellAreaInfo()
        {
            var rowHandle = GridControl.View.FocusedRowHandle;
            if (!GridView.IsDataRow(rowHandle))
            {
                return null;
            }

            var column = GridControl.View.FocusedColumn;
            if (column == null)
            {
                return null;
            }

            return createViewAreaInfo(rowHandle, column);
        }

        /// <summary>
        /// Works like GetFocusedCellAreaInfo but for a given cell; a null cell, a non-data row
        /// handle or a missing column each return null.
        /// </summary>
        public ViewAreaInfo GetViewAreaInfo(GridCell gridCell)
        {
            if (gridCell == null)
            {
                return null;
            }

            var rowHandle = gridCell.RowHandle;
            if (!GridView.IsDataRow(rowHandle))
            {
                return null;
            }

            var column = gridCell.Column;
            if (column == null)
            {
                return null;
            }

            return createViewAreaInfo(rowHandle, column);
        }

        /// <summary>
        /// Unlike the cell overloads this never returns null: hit areas it does not recognise give
        /// a parameterless ViewAreaInfo. The point must be in the view's coordinates, because it
        /// goes straight to CalcHitInfo and to the button lookup.
        /// </summary>
        public ViewAreaInfo GetViewAreaInfo(Point location)
        {
            // Read once so every non-default result below carries the same group style.
            var groupStyle = GridControl.GroupStyle;
            
            var hitInfo = GridView.CalcHitInfo(location);

            switch (hitInfo.HitTest)
            {
                // Row cell
                case BandedGridHitTest.RowCell:
                {
                    // The point is passed along with the hit info because the button is found by
                    // position inside the cell, not by the hit test.
                    var button = getEditorButton(hitInfo, location);
                    return createViewAreaInfo(hitInfo.RowHandle, hitInfo.Column, button);
                }

                // Band header: symbol header, indicators or chart
                case BandedGridHitTest.Band:
                {
                    // For the case of the last visible band 
                    // the grid merges the header of the band with the parental band
                    var column = ThemedBandedGridView.GetFirstChildVisibleColumn(getUnderlyingBand(hitInfo) ?? hitInfo.Band);
                    // The chart check uses the band actually hit, while the column comes from the
                    // child band under the point when there is one.
                    var viewAreaType = GetAreaTypeForHeader(hitInfo.Band, column);
                    var dataSourceColumn = GridControl.GetDataSourceColumn(column);
                    // Header results carry only the column; the row, selection and cell stay null.
                    return new ViewAreaInfo(null, null, dataSourceColumn, null,
                        groupStyle, viewAreaType);
                }
                // Band panel
                case BandedGridHitTest.BandPanel:
                {
                    return new ViewAreaInfo(null, null, null, null, groupStyle, ViewAreaType.BandPanel);
                }
                // Free area between rows and indicators panel/footer
                case BandedGridHitTest.EmptyRow:
                {
                    // Keeps the row that GetDataSourceRow gives for the hit row handle, so callers
                    // can see which row the empty area belongs to.
                    return new ViewAreaInfo(GridControl.GetDataSourceRow(hitInfo.RowHandle), null, null, null,
                       groupStyle, ViewAreaType.EmptyRowsArea);
                }
                // Free area under columns
                case BandedGridHitTest.Empty:
                {
                    return new ViewAreaInfo(null, null, null, null, groupStyle, ViewAreaType.EmptyArea);
                }
                default:
                    // Any other hit, such as a column header or the row indicator, ends up here
                    // with the default ViewAreaInfo.
                    return new ViewAreaInfo();
            }
        }

        /// <summary>
        /// isNotResolvedSymbol is also true when there is no pointed row, so label and indicator
        /// cells without a row get the Empty menu. Any ResolveState other than Resolved counts as
        /// unresolved here.
        /// </summary>
        public static PortfolioMonitorMenuType ConvertToMenuType(ViewAreaInfo clickedAreaInfo)
        {
            var isNotResolvedSymbol = clickedAreaInfo.PointedRow == null ||
                                      clickedAreaInfo.PointedRow.SymbolSpecification.ResolveState !=
                                      ResolveState.Resolved;

            switch (clickedAreaInfo.ViewAreaType)
            {
                // Unknown areas are handled like trading cells. A menu is shown only for a
                // top-level row (ParentRow null) with a column, and the first filter that matches
                // wins, in the order position, order speculation button, fill effect.
                case ViewAreaType.Unknown:
                case ViewAreaType.TradingCell:
                {
                    if (clickedAreaInfo.Column == null || clickedAreaInfo.PointedRow == null ||
                        clickedAreaInfo.PointedRow.ParentRow != null)
                    {
                        return PortfolioMonitorMenuType.Empty;
                    }

                    if (clickedAreaInfo.Column.Match(ColumnTypeFilter.PositionColumnFilter))
                    {
                        return PortfolioMonitorMenuType.PositionCell;
                    }

                    if (clickedAreaInfo.Column.Match(ColumnTypeFilter.OrderSpeculationButtonColumnFilter))
                    {
                        return PortfolioMonitorMenuType.OrderSpeculationTypeCell;
                    }

                    if (clickedAreaInfo.Column.Match(ColumnTypeFilter.OrderFillEffectColumnFilter))
                    {
                        return PortfolioMonitorMenuType.OrderFillEffectCell;
                    }

                    return PortfolioMonitorMenuType.Empty;
                }
                case ViewAreaType.LabelCell:
                {
                    if (isNotResolvedSymbol)
                    {
                        return PortfolioMonitorMenuType.Empty;
                    }

                    return PortfolioMonitorMenuType.LabelCell;
                }
                // User value cells and all header kinds map directly, with no check on the row's
                // resolve state.
                case ViewAreaType.UserValueCell:
                    return PortfolioMonitorMenuType.UserValueCell;
                case ViewAreaType.LabelHeader:
                    return PortfolioMonitorMenuType.LabelHeader;
                case ViewAreaType.UserValueHeader:
                    return PortfolioMonitorMenuType.UserValueHeader;
                case ViewAreaType.TradingHeader:
                    return PortfolioMonitorMenuType.TradingHeader;
                case ViewAreaType.IndicatorHeader:
                {
                    // Condition columns get ConditionHeader; every other indicator header gets
                    // OutputHeader.
                    return clickedAreaInfo.Column.Match(ColumnTypeFilter.ConditionColumnFilter)
                        ? PortfolioMonitorMenuType.ConditionHeader
                        : PortfolioMonitorMenuType.OutputHeader;
                }
                case ViewAreaType.ChartHeader:
                    return PortfolioMonitorMenuType.ChartHeader;
                // Symbol cells, row header cells and the new-row header or symbol cell share the
                // Symbol menu, whether or not the symbol is resolved.
                case ViewAreaType.SymbolCell:
                case ViewAreaType.NewRowHeaderOrSymbolCell:
                case ViewAreaType.RowHeaderCell:
                    return PortfolioMonitorMenuType.Symbol;
                case ViewAreaType.IndicatorCell:
                {
                    if (isNotResolvedSymbol)
                    {
                        return PortfolioMonitorMenuType.Empty;
                    }

                    // Once the symbol is resolved, condition columns get ConditionCell and every
                    // other indicator cell gets OutputCell.
                    return clickedAreaInfo.Column.Match(ColumnTypeFilter.ConditionColumnFilter)
                        ? PortfolioMonitorMenuType.ConditionCell
                        : PortfolioMonitorMenuType.OutputCell;
                }
                default:
                    // Area types not listed, such as SymbolHeader, BandPanel, the empty areas and
                    // NewRowEmptyCell, get Default, which is a different value from Empty.
                    return PortfolioMonitorMenuType.Default;
            }
        }

        /// <summary>
        /// Three gates run before the switch, each returning Empty: no column, an unresolved row
        /// outside symbol and user value cells, and a blocked cell. Only after all three does the
        /// area type choose the tooltip.
        /// </summary>
        public static PortfolioMonitorToolTipType ConvertToTooltipType(ViewAreaInfo hoveredAreaInfo)
        {
            if (hoveredAreaInfo.Column == null)
            {
                return PortfolioMonitorToolTipType.Empty;
            }

            // Only ResolveState.Unresolved blocks the tooltip here, whereas ConvertToMenuType
            // treats any state other than Resolved as unresolved. Symbol and user value cells
            // still show tooltips for unresolved rows.
            if (hoveredAreaInfo.ViewAreaType != ViewAreaType.SymbolCell &&
                hoveredAreaInfo.ViewAreaType != ViewAreaType.UserValueCell &&
                hoveredAreaInfo.PointedRow != null && hoveredAreaInfo.PointedRow.SymbolSpecification.ResolveState ==
                ResolveState.Unresolved)
            {
                return PortfolioMonitorToolTipType.Empty;
            }

            // A null Cell (for example on headers) passes this gate.
            if (hoveredAreaInfo.Cell != null && hoveredAreaInfo.Cell.CellState.Status == MonitorCellStatus.Blocked)
            {
                return PortfolioMonitorToolTipType.Empty;
            }

            switch (hoveredAreaInfo.ViewAreaType)
            {
                case ViewAreaType.ChartHeader:
                    return PortfolioMonitorToolTipType.ChartHeader;
                case ViewAreaType.IndicatorHeader:
                {
                    // Condition columns are checked first. Indicator headers that match neither
                    // the condition filter nor the output filter get no tooltip, unlike the menu,
                    // which falls back to OutputHeader.
                    if (hoveredAreaInfo.Column.Match(ColumnTypeFilter.ConditionColumnFilter))
                    {
                        return PortfolioMonitorToolTipType.ConditionHeader;
                    }

                    return hoveredAreaInfo.Column.Match(ColumnTypeFilter.OutputColumnFilter)
                        ? PortfolioMonitorToolTipType.OutputHeader
                        : PortfolioMonitorToolTipType.Empty;
                }
                case ViewAreaType.LabelHeader:
                    return PortfolioMonitorToolTipType.LabelHeader;
                case ViewAreaType.TradingHeader:
                    return PortfolioMonitorToolTipType.TradingHeader;
                case ViewAreaType.UserValueHeader:
                    return PortfolioMonitorToolTipType.UserValueHeader;
                case ViewAreaType.SymbolCell:
                    return PortfolioMonitorToolTipType.SymbolCell;
                case ViewAreaType.LabelCell:
                    // The label cell tooltip depends on whether the cell state has data; without
                    // data the tooltip reports that the data is unavailable.
                    return hoveredAreaInfo.Cell.CellState.HasData
                        ? PortfolioMonitorToolTipType.LabelCell
                        : PortfolioMonitorToolTipType.CellDataUnavailable;
                case ViewAreaType.UserValueCell:
                    return PortfolioMonitorToolTipType.UserValueCell;
                case ViewAreaType.IndicatorCell:
                {
                    // Indicator cells without data report unavailable data before the column kind
                    // is looked at.
                    if (!hoveredAreaInfo.Cell.CellState.HasData)
                    {
                        return PortfolioMonitorToolTipType.CellDataUnavailable;
                    }

                    return hoveredAreaInfo.Column.Match(ColumnTypeFilter.ConditionColumnFilter)
                        ? PortfolioMonitorToolTipType.ConditionCell
                        : PortfolioMonitorToolTipType.OutputCell;
                }
                case ViewAreaType.TradingCell:
                    // Trading cells need further checks on the column kind, the row and the
                    // button, which are done in getPriceCellToolTipType.
                    return getPriceCellToolTipType(hoveredAreaInfo);
                default:
                    return PortfolioMonitorToolTipType.Empty;
            }
        }

        /// <summary>
        /// Checks run in order: no data, then spin columns, then price columns, then working
        /// orders, otherwise Empty. For example, hovering the button with Index 1 of a
        /// working-orders cell that has data gives WorkingOrderInfo, while the button with Index 0
        /// gives Empty.
        /// </summary>
        private static PortfolioMonitorToolTipType getPriceCellToolTipType(ViewAreaInfo hoveredAreaInfo)
        {
            if (!hoveredAreaInfo.Cell.CellState.HasData)
            {
                // A cell without data normally reports unavailable data, but with status
                // NotAllowHiddenPriceLine it shows no tooltip at all.
                return hoveredAreaInfo.Cell.CellState.Status == MonitorCellStatus.NotAllowHiddenPriceLine ? PortfolioMonitorToolTipType.Empty : PortfolioMonitorToolTipType.CellDataUnavailable;
            }

            if (hoveredAreaInfo.Column.Match(ColumnTypeFilter.TradingSpinColumnFilter))
            {
                return PortfolioMonitorToolTipType.OrderSizeCell;
            }

            // Price cells get a tooltip only when the pointed row's GetDistance() is exactly 0;
            // any other distance falls through to the later checks.
            if (hoveredAreaInfo.Column.Match(ColumnTypeFilter.PriceColumnFilter) && hoveredAreaInfo.PointedRow.GetDistance() == 0)
            {
                return PortfolioMonitorToolTipType.PriceCell;
            }

            if (hoveredAreaInfo.Column.Match(ColumnTypeFilter.WorkingOrdersColumnFilter) &&
                hoveredAreaInfo.Button != null && hoveredAreaInfo.Button.Index == 1)
            {
                return PortfolioMonitorToolTipType.WorkingOrderInfo;
            }

            return PortfolioMonitorToolTipType.Empty;
        }

        public static IEnumerable<MonitorContextInfo> ConvertToMonitorContextInfo(ViewAreaInfo viewAreaInfo,
            IPortfolioMonitorDataSource dataSource)
        {
            // Same as the overload below, with a null tag.
            return ConvertToMonitorContextInfo(viewAreaInfo, dataSource, null);
        }

        /// <summary>
        /// Builds one entry per selected row when HasRowSelection is set, otherwise one entry for
        /// PointedRow. All entries share the same Context and ColumnId, taken from the area type
        /// and column. For example, three selected rows give three entries that differ only in
        /// RowId.
        /// </summary>
        public static IEnumerable<MonitorContextInfo> ConvertToMonitorContextInfo(ViewAreaInfo viewAreaInfo,
            IPortfolioMonitorDataSource dataSource, object tag)
        {
            var monitorContextInfoCollection = new List<MonitorContextInfo>();
            if (viewAreaInfo.HasRowSelection)
            {
                for (var i = 0; i < viewAreaInfo.SelectedRows.Length; i++)
                {
                    var monitorContextInfo = convertToMonitorContextInfo(viewAreaInfo, dataSource,
                        viewAreaInfo.SelectedRows[i], tag);
                    monitorContextInfoCollection.Add(monitorContextInfo);
                }
            }
            else
            {
                var monitorContextInfo = convertToMonitorContextInfo(viewAreaInfo, dataSource,
                    viewAreaInfo.PointedRow, tag);
                monitorContextInfoCollection.Add(monitorContextInfo);
            }

            return monitorContextInfoCollection;
        }

        /// <summary>
        /// Two nulls, or the same instance, are equal, and exactly one null is unequal. Otherwise
        /// cell, column and pointed row must be the same instances, selected rows are compared with
        /// EnumerableEquals, and area types must match. Button and group style are not compared.
        /// </summary>
        public static bool SelectionEquals(ViewAreaInfo firstViewAreaInfo, ViewAreaInfo secondViewAreaInfo)
        {
            if ((ReferenceEquals(firstViewAreaInfo, secondViewAreaInfo)))
            {
                return true;
            }

            if (firstViewAreaInfo == null || secondViewAreaInfo == null)
            {
                return false;
            }

            return ReferenceEquals(firstViewAreaInfo.Cell, secondViewAreaInfo.Cell) &&
                   ReferenceEquals(firstViewAreaInfo.Column, secondViewAreaInfo.Column) &&
                   ReferenceEquals(firstViewAreaInfo.PointedRow, secondViewAreaInfo.PointedRow) &&
                   firstViewAreaInfo.SelectedRows.EnumerableEquals(secondViewAreaInfo.SelectedRows) &&
                   firstViewAreaInfo.ViewAreaType == secondViewAreaInfo.ViewAreaType;
        }

        /// <summary>
        /// Returns the first source that yields something, in priority order: selected rows, then
        /// the selected band's column, then the focused cell. The result is null when none of them
        /// yields anything.
        /// </summary>
        public IEnumerable<MonitorContextInfo> GetSelectedContextInfo(object tag)
        {
            var selectedRowsInfo = getRowsInfo(tag);

            // A non-empty row selection is returned as it is, so band and cell are never consulted
            // while rows are selected.
            if (!selectedRowsInfo.IsEmpty())
            {
                return selectedRowsInfo;
            }

            var contextRecords = new List<MonitorContextInfo>();

            var columnInfo = getColumnInfo(tag);
            if (columnInfo != null)
            {
                contextRecords.Add(columnInfo);
                return contextRecords;
            }

            var cellInfo = getCellInfo(tag);
            if (cellInfo != null)
            {
                contextRecords.Add(cellInfo);
                return contextRecords;
            }

            return null;
        }

        /// <summary>
        /// Several area types collapse into one context: label, trading and user value headers
        /// share LabelOrTradingHeader, user value cells count as TradingCell, and label and
        /// indicator cells count as NonTradingCell. Unknown, empty areas and unlisted types give
        /// Empty.
        /// </summary>
        public static MonitorContext GetMonitorContext(ViewAreaType viewAreaType)
        {
            switch (viewAreaType)
            {
                case ViewAreaType.Unknown:
                case ViewAreaType.EmptyArea:
                case ViewAreaType.EmptyRowsArea:
                {
                    return MonitorContext.Empty;
                }
                case ViewAreaType.BandPanel:
                {
                    return MonitorContext.GridHeader;
                }
                case ViewAreaType.SymbolHeader:
                {
                    return MonitorContext.SymbolColumnHeader;
                }
                case ViewAreaType.LabelHeader:
                case ViewAreaType.TradingHeader:
                case ViewAreaType.UserValueHeader:
                {
                    return MonitorContext.LabelOrTradingHeader;
                }
                case ViewAreaType.IndicatorHeader:
                {
                    return MonitorContext.IndicatorHeader;
                }
                case ViewAreaType.ChartHeader:
                {
                    return MonitorContext.ChartHeader;
                }
                case ViewAreaType.SymbolCell:
                case ViewAreaType.RowHeaderCell:
                {
                    return MonitorContext.Symbol;
                }
                case ViewAreaType.LabelCell:
                case ViewAreaType.IndicatorCell:
                {
                    return MonitorContext.NonTradingCell;
                }
                case ViewAreaType.NewRowHeaderOrSymbolCell:
                {
                    return MonitorContext.NewRowHeaderOrSymbolCell;
                }
                case ViewAreaType.NewRowEmptyCell:
                {
                    return MonitorContext.NewRowEmptyCell;
                }
                case ViewAreaType.TradingCell:
                case ViewAreaType.UserValueCell:
                {
                    return MonitorContext.TradingCell;
                }
                default:
                    return MonitorContext.Empty;
            }
        }

        /// <summary>
        /// Each step returns null on failure: the point is not in a row cell, the view info is not
        /// a GridViewInfo, no cell info exists, the cell's editor is not a button edit, or no
        /// button lies under the point.
        /// </summary>
        private EditorButton getEditorButton(BandedGridHitInfo hitInfo, Point location)
        {
            if (!hitInfo.InRowCell)
            {
                return null;
            }

            var gridViewInfo = GridView.GetViewInfo() as GridViewInfo;
            if (gridViewInfo == null)
            {
                return null;
            }

            var cellInfo = gridViewInfo.GetGridCellInfo(hitInfo);
            if (cellInfo == null)
            {
                return null;
            }

            var editViewInfo = cellInfo.ViewInfo as ButtonEditViewInfo;
            if (editViewInfo == null)
            {
                return null;
            }

            // Shifts the point by the origin of the cell's value rectangle before the button
            // lookup; for example, a point at (150, 40) in a cell whose value rectangle starts at
            // (120, 30) becomes (30, 10).
            var relativeLocation = new Point(location.X - cellInfo.CellValueRect.X,
                location.Y - cellInfo.CellValueRect.Y);
            var buttonInfo = editViewInfo.ButtonInfoByPoint(relativeLocation);
            if (buttonInfo == null)
            {
                return null;
            }

            return buttonInfo.Button;
        }

        /// <summary>
        /// Combines the area type, the cell value as IPortfolioMonitorCell (null when the value is
        /// not one), the data source row and column, and the context selection at call time. A
        /// stored ViewAreaInfo therefore keeps the selection from when it was built.
        /// </summary>
        private ViewAreaInfo createViewAreaInfo(int rowHandle, GridColumn column,
            EditorButton button = null)
        {
            var viewAreaType = getAreaTypeForCell(rowHandle, column);
            var cell = GridView.GetRowCellValue(rowHandle, column) as IPortfolioMonitorCell;
            var row = GridControl.GetDataSourceRow(rowHandle);
            var selectedRows = GridControl.GetDataSourceRows(GridControl.GetSelectedContextRowHandles(false));
            var dataSourceColumn = GridControl.GetDataSourceColumn(column);

            return new ViewAreaInfo(row, selectedRows, dataSourceColumn, cell,
                GridControl.GroupStyle, viewAreaType, button);
        }

        /// <summary>
        /// Labels every selected row with the SymbolCell area type, so each entry gets the Symbol
        /// context. Returns null, not an empty collection, when no rows are selected.
        /// </summary>
        private IEnumerable<MonitorContextInfo> getRowsInfo(object tag)
        {
            var selectedRows = GridControl.GetDataSourceRows(GridControl.GetSelectedContextRowHandles(false));
            return selectedRows.Length != 0 ?
                ConvertToMonitorContextInfo(new ViewAreaInfo(null, selectedRows, null,
                    null, GridControl.GroupStyle, ViewAreaType.SymbolCell), GridControl.MonitorDataSource, tag) :
                null;
        }

        /// <summary>
        /// Works from the selected band rather than a hit test. A band without children is
        /// classified by the label, trading and indicator filters in that order and stays Unknown
        /// if none match. A band with children is a chart header when IsChartHeader says so,
        /// otherwise an indicator header.
        /// </summary>
        private MonitorContextInfo getColumnInfo(object tag)
        {
            var band = GridControl.MainView.SelectedBand;
            if (band == null)
            {
                return null;
            }

            var dsColumn = GridControl.GetDataSourceColumn(band);
            if (dsColumn == null)
            {
                return null;
            }

            var viewAreaType = ViewAreaType.Unknown;
            // There is no symbol or user value branch here, unlike GetAreaTypeForHeader, so those
            // columns keep whatever a later filter gives or stay Unknown.
            if (band.Children.Count == 0)
            {
                if (dsColumn.Match(ColumnTypeFilter.LabelColumnFilter))
                {
                    viewAreaType = ViewAreaType.LabelHeader;
                }
                else if (dsColumn.Match(ColumnTypeFilter.TradingColumnFilter))
                {
                    viewAreaType = ViewAreaType.TradingHeader;
                }
                else if (dsColumn.Match(ColumnTypeFilter.IndicatorColumnFilter))
                {
                    viewAreaType = ViewAreaType.IndicatorHeader;
                }
            }
            else if (GridControl.IsChartHeader(band))
            {
                viewAreaType = ViewAreaType.ChartHeader;
            }
            else
            {
                viewAreaType = ViewAreaType.IndicatorHeader;
            }

            // A null row is passed, so the entry's RowId is whatever index lookup of null
            // produces, and the tag is attached.
            return convertToMonitorContextInfo(new ViewAreaInfo(null, null, dsColumn, null, GridControl.GroupStyle,
                viewAreaType), GridControl.MonitorDataSource, null, tag);
        }

        /// <summary>
        /// Always uses the TradingCell context, whatever the kind of the focused column. Returns a
        /// value only when the focused row and the focused column are both found in the data
        /// source's collections.
        /// </summary>
        private MonitorContextInfo getCellInfo(object tag)
        {
            var monitorContextInfo = new MonitorContextInfo();
            monitorContextInfo.Context = MonitorContext.TradingCell;
            monitorContextInfo.Tag = tag;
            var row = GridControl.GetDataSourceRow(GridControl.MainView.FocusedRowHandle);
            monitorContextInfo.RowId = getNullableIndex(GridControl.MonitorDataSource.Rows.IndexOf(row));
            var column = GridControl.GetDataSourceColumn(GridControl.MainView.FocusedColumn);
            monitorContextInfo.ColumnId = getNullableIndex(GridControl.MonitorDataSource.Columns.IndexOf(column));

            if (monitorContextInfo.ColumnId.HasValue && monitorContextInfo.RowId.HasValue)
            {
                return monitorContextInfo;
            }

            return null;
        }

        /// <summary>
        /// The row header column and columns with no data source column give Unknown. The filters
        /// are then tried in a fixed order (symbol, label, user value, trading, indicator), so a
        /// column matching several filters takes the earliest. Indicator columns are split into
        /// chart and indicator headers by the band.
        /// </summary>
        public ViewAreaType GetAreaTypeForHeader(GridBand band, GridColumn column)
        {
            if (GridControl.IsRowHeadersColumn(column))
            {
                return ViewAreaType.Unknown;
            }

            var dataSourceColumn = GridControl.GetDataSourceColumn(column);
            if (dataSourceColumn == null)
            {
                return ViewAreaType.Unknown;
            }

            if (dataSourceColumn.Match(ColumnTypeFilter.SymbolColumnFilter))
            {
                return ViewAreaType.SymbolHeader;
            }

            if (dataSourceColumn.Match(ColumnTypeFilter.LabelColumnFilter))
            {
                return ViewAreaType.LabelHeader;
            }

            if (dataSourceColumn.Match(ColumnTypeFilter.UserValueColumnFilter))
            {
                return ViewAreaType.UserValueHeader;
            }

            if (dataSourceColumn.Match(ColumnTypeFilter.TradingColumnFilter))
            {
                return ViewAreaType.TradingHeader;
            }

            if (dataSourceColumn.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                return !GridControl.IsChartHeader(band)
                    ? ViewAreaType.IndicatorHeader
                    : ViewAreaType.ChartHeader;
            }

            return ViewAreaType.Unknown;
        }

        /// <summary>
        /// On the new row, row header and symbol columns give NewRowHeaderOrSymbolCell and every
        /// other column gives NewRowEmptyCell, before any other column kind is checked. Columns
        /// matching none of symbol, label, user value or trading default to IndicatorCell.
        /// </summary>
        private ViewAreaType getAreaTypeForCell(int rowHandle, GridColumn column)
        {
            var isNewRow = GridControl.IsNewRow(rowHandle);

            if (GridControl.IsRowHeadersColumn(column))
            {
                return isNewRow
                    ? ViewAreaType.NewRowHeaderOrSymbolCell
                    : ViewAreaType.RowHeaderCell;
            }

            var dataSourceColumn = GridControl.GetDataSourceColumn(column);

            if (dataSourceColumn.Match(ColumnTypeFilter.SymbolColumnFilter))
            {
                return isNewRow
                    ? ViewAreaType.NewRowHeaderOrSymbolCell
                    : ViewAreaType.SymbolCell;
            }

            // This check comes after the symbol check so that the new row's symbol cell stays
            // editable as a symbol, while the rest of that row is treated as empty.
            if (isNewRow)
            {
                return ViewAreaType.NewRowEmptyCell;
            }

            if (dataSourceColumn.Match(ColumnTypeFilter.LabelColumnFilter))
            {
                return ViewAreaType.LabelCell;
            }

            if (dataSourceColumn.Match(ColumnTypeFilter.UserValueColumnFilter))
            {
                return ViewAreaType.UserValueCell;
            }

            if (dataSourceColumn.Match(ColumnTypeFilter.TradingColumnFilter))
            {
                return ViewAreaType.TradingCell;
            }

            return ViewAreaType.IndicatorCell;
        }

        /// <summary>
        /// RowId and ColumnId are positions in the data source's Rows and Columns, so an item not
        /// found there gives null rather than -1.
        /// </summary>
        private static MonitorContextInfo convertToMonitorContextInfo(ViewAreaInfo viewAreaInfo,
            IPortfolioMonitorDataSource dataSource, IPortfolioMonitorRow row, object tag)
        {
            return new MonitorContextInfo
            {
                Context = GetMonitorContext(viewAreaInfo.ViewAreaType),
                RowId = getNullableIndex(dataSource.Rows.IndexOf(row)),
                ColumnId = getNullableIndex(dataSource.Columns.IndexOf(viewAreaInfo.Column)),
                Tag = tag
            };
        }

        /// <summary>
        /// Walks the visible child bands from left to right and keeps the last one whose left edge
        /// lies left of the hit point. It stops at the first child starting at or beyond the point.
        /// For example, with children starting at X = 0, 100 and 200, a hit at X = 150 gives the
        /// second child. The result is null when the band has no child layout, and the caller then
        /// falls back to the hit band.
        /// </summary>
        private GridBand getUnderlyingBand(BandedGridHitInfo hitInfo)
        {
            GridBand underlyingBand = null;

            // The cast requires the view info to be a BandedGridViewInfo.
            var bandInfo = ((BandedGridViewInfo)GridView.GetViewInfo()).BandsInfo[hitInfo.Band];
            if (bandInfo == null || !bandInfo.HasChildren)
            {
                return underlyingBand;
            }

            var children = bandInfo.Children;
            for (var i = 0; i < hitInfo.Band.Children.VisibleBandCount; i++)
            {
                var chBand = hitInfo.Band.Children.GetVisibleBand(i);
                var chBandInfo = children[chBand];
                if (chBandInfo == null)
                {
                    continue;
                }

                // The comparison is <=, so a point exactly on a child's left edge belongs to the
                // child before it; a hit on the first child's own left edge returns null.
                if (hitInfo.HitPoint.X <= chBandInfo.Bounds.X)
                {
                    break;
                }

                underlyingBand = chBand;
            }

            return underlyingBand;
        }

        /// <summary>
        /// Maps the not-found result -1 to null and passes every other index through unchanged, so
        /// 3 stays 3.
        /// </summary>
        private static int? getNullableIndex(int index)
        {
            return index == -1 ? new int? () : index;
        }
    }
}
