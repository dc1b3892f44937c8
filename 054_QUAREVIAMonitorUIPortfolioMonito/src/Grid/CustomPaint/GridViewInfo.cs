/*
 * Extends the themed banded grid view info with geometry helpers that custom painting uses to
 * place cell borders, the fixed-left divider line, and clip rectangles for columns and bands drawn
 * beside fixed-left columns. Clip calculations start from rectangles held in ViewRects and trim a
 * bounds rectangle against the row indicator, the rows area and the row's data bounds.
 * Drag-and-drop row insertion is limited to top-level rows, and only when every selected row maps
 * to a data row whose parent, if it has one, is also selected. The focused-cell selection
 * rectangle is grown by the focused border width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Data;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource.SourceOfBandedColumns;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Layout;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint
{
    public class GridViewInfo : ThemedBandedGridViewInfo
    {
        public GridViewInfo(GridView gridView)
            : base(gridView)
        {
        }

        /// <summary>
        /// Border thickness used by the cell line helpers; with 1, AdjustRectangleByBorderWidth
        /// inflates by (1-1)/2 = 0.
        /// </summary>
        internal int CellBorderWidth
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Focused cell border thickness; AdjustRectangleByBorderWidth turns 3 into an inflate of
        /// (3-1)/2 = 1 on each side.
        /// </summary>
        internal int FocusedCellBorderWidth
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Null when there is no last column info or that column is not painted as fixed left.
        /// </summary>
        protected internal GridColumn LastVisibleAndFixedLeftColumn
        {
            get
            {
                var columnInfo = ColumnsInfo.LastColumnInfo;
                if (columnInfo == null || !IsFixedLeftPaint(columnInfo))
                {
                    return null;
                }
                return columnInfo.Column;
            }
        }

        /// <summary>
        /// True when a fixed-left area exists but the last column is not fixed left;
        /// GetFixedLeftLineRect returns empty when this is false.
        /// </summary>
        protected internal bool IsFixedLeftLineVisible
        {
            get
            {
                return !ViewRects.FixedLeft.IsEmpty && (LastVisibleAndFixedLeftColumn == null);
            }
        }

        public Rectangle DragFrameRectangle { get; set; }

        public Rectangle SizerLineRectangle { get; set; }

        /// <summary>
        /// Inflates each side by (borderWidth - 1) / 2, or deflates when invert is true; integer
        /// division makes width 4 act like width 3. Rectangle is a struct, so the caller's copy is
        /// unchanged.
        /// </summary>
        public Rectangle AdjustRectangleByBorderWidth(Rectangle rectangle, int borderWidth, bool invert)
        {
            int inflate = ((invert ? -1 : 1) * ((borderWidth - 1) / 2));
            rectangle.Inflate(inflate, inflate);
            return rectangle;
        }

        /// <summary>
        /// Exposes the protected base calculation to other code in this assembly.
        /// </summary>
        internal void DoCalcBandInfoState(GridBandInfoArgs bandInfo)
        {
            CalcBandInfoState(bandInfo);
        }

        internal DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo DoRequestCellEditViewInfo(GridCellInfo cellInfo)
        {
            return RequestCellEditViewInfo(cellInfo);
        }

        /// <summary>
        /// Keeps the row's Y and height and spans from the data area's right edge to the row's
        /// right edge; row right 500 and data right 420 give X 420, width 80.
        /// </summary>
        protected internal Rectangle CalcRowRightEmptyCellRect(Rectangle totalRowBounds)
        {
            Rectangle result = totalRowBounds;
            int dataRectRight = ViewRects.DataRectRight;
            result.X = dataRectRight;
            result.Width = totalRowBounds.Right - dataRectRight;
            return result;
        }

        /// <summary>
        /// Trims in order: moves the left edge past the indicator, cuts the right edge at the rows
        /// area and then at the row's data bounds, and finally cuts the bottom at the rows area;
        /// the top is never moved. With rows X 0, indicator width 20 and bounds X 5, width 100:
        /// diff 15, so X 20, width 85.
        /// </summary>
        protected internal Rectangle CalcRowClipBounds(GridRowInfo rowInfo, Rectangle totalBounds)
        {
            Rectangle result = totalBounds;
            var diff = ViewRects.Rows.X + ViewRects.IndicatorWidth - result.X;
            if(diff > 0)
            {
                result.X += diff;
                result.Width -= diff;
            }
            diff = result.Right - ViewRects.Rows.Right;
            if(diff > 0)
            {
                result.Width -= diff;
            }
            if(rowInfo != null)
            {
                diff = result.Right - rowInfo.DataBounds.Right;
                if (diff > 0)
                {
                    result.Width -= diff;
                }
            }

            Rectangle clipedRect = result;
            diff = clipedRect.Bottom - ViewRects.Rows.Bottom;
            if (diff > 0)
            {
                clipedRect.Height -= diff;
            }
            return clipedRect;
        }

        /// <summary>
        /// Fixed-left columns, the indicator and views without fixed columns are drawn with no clip
        /// rectangle.
        /// </summary>
        protected internal bool ShouldDraw(GridColumnInfoArgs columnInfo, Rectangle bounds, out Rectangle clipRect)
        {
            clipRect = Rectangle.Empty;
            if (!HasFixedColumns || IsFixedLeftPaint(columnInfo) || columnInfo.Type == GridColumnInfoType.Indicator)
            {
                return true;
            }

            // UpdateFixedRange comes from the base class; if the range is narrower or shorter than
            // 1, CheckClipRectangle empties it and the column is not drawn.
            var fixedFrectRect = UpdateFixedRange(bounds, columnInfo);
            fixedFrectRect = CheckClipRectangle(fixedFrectRect);
            if (fixedFrectRect.Width == 0)
            {
                return false;
            }
            // An empty clipRect means the range equals the original bounds and no clipping is
            // needed.
            clipRect = (fixedFrectRect != bounds) ? fixedFrectRect : Rectangle.Empty;
            return true;
        }

        /// <summary>
        /// Band version of the column overload; a band counts as fixed left by its Fixed style
        /// rather than by IsFixedLeftPaint.
        /// </summary>
        protected internal bool ShouldDraw(GridBandInfoArgs bandInfo, Rectangle bounds, out Rectangle clipRect)
        {
            clipRect = Rectangle.Empty;
            if (!HasFixedColumns || bandInfo.Fixed == FixedStyle.Left || bandInfo.Type == GridColumnInfoType.Indicator)
            {
                return true;
            }

            var fixedFrectRect = UpdateFixedRange(bounds, bandInfo);
            fixedFrectRect = CheckClipRectangle(fixedFrectRect);
            if (fixedFrectRect.Width == 0)
            {
                return false;
            }
            clipRect = (fixedFrectRect != bounds) ? fixedFrectRect : Rectangle.Empty;
            return true;
        }

        /// <summary>
        /// Turns rectangles with width or height below 1 into Rectangle.Empty, so callers can test
        /// Width == 0.
        /// </summary>
        protected internal static Rectangle CheckClipRectangle(Rectangle rect)
        {
            if (rect.Width < 1 || rect.Height < 1)
            {
                return Rectangle.Empty;
            }
            return rect;
        }

        /// <summary>
        /// Bottom strip of the cell, CellBorderWidth tall, inside the cell bounds.
        /// </summary>
        protected internal Rectangle CalcCellHorizontalLine(Rectangle cellBounds)
        {
            Rectangle result = cellBounds;
            result.Y = cellBounds.Bottom - CellBorderWidth;
            result.Height = CellBorderWidth;
            return result;
        }

        /// <summary>
        /// Right strip of the cell, CellBorderWidth wide, inside the cell bounds.
        /// </summary>
        protected internal Rectangle CalcCellVerticalLine(Rectangle cellBounds)
        {
            Rectangle result = cellBounds;
            result.X = cellBounds.Right - CellBorderWidth;
            result.Width = CellBorderWidth;
            return result;
        }

        /// <summary>
        /// Takes horizontal extent from the column header and vertical extent from the row.
        /// </summary>
        protected internal Rectangle CalcRowCellBounds(Rectangle rowBounds, GridColumnInfoArgs columnInfo)
        {
            Rectangle colRect = columnInfo.Bounds;
            Rectangle result = rowBounds;
            result.X = colRect.X;
            result.Width = colRect.Width;
            return result;
        }

        /// <summary>
        /// True only for a fixed-left column whose right edge sits before the fixed area's right
        /// edge by at most FixedLineWidth. With fixed right 200 and line width 2, a column ending
        /// at 198 gives diff 2, true; one ending at 200 gives 0, false.
        /// </summary>
        protected internal bool HasFixedLineOnRightSide(GridColumnInfoArgs columnInfo)
        {
            Rectangle fixedLeftRect = ViewRects.FixedLeft;
            if (fixedLeftRect.IsEmpty || !IsFixedLeftPaint(columnInfo))
            {
                return false;
            }

            Rectangle colRect = columnInfo.Bounds;
            int diff = fixedLeftRect.Right - colRect.Right;
            return (diff > 0) && !(diff > View.FixedLineWidth);
        }

        protected internal bool HasFixedLineOnRightSide(GridColumn columnInfo)
        {
            // Looks up the column's header info and applies the overload above.
            GridColumnInfoArgs columnArg = ColumnsInfo[columnInfo];
            return HasFixedLineOnRightSide(columnArg);
        }

        /// <summary>
        /// Returns a strip FixedLineWidth wide at the fixed-left area's right edge, limited to the
        /// part overlapping rowBounds; empty when the line is not visible or there is no overlap.
        /// </summary>
        protected internal Rectangle GetFixedLeftLineRect(Rectangle rowBounds)
        {
            if (!IsFixedLeftLineVisible)
            {
                return Rectangle.Empty;
            }

            Rectangle fixedLeft = ViewRects.FixedLeft;
            Rectangle rect = Rectangle.Intersect(fixedLeft, rowBounds);
            if (rect.IsEmpty)
            {
                return Rectangle.Empty;
            }

            rect.X = fixedLeft.Right - View.FixedLineWidth;
            rect.Width = View.FixedLineWidth;
            return rect;
        }

        /// <summary>
        /// Besides the base check, the target must have no data row or a data row with no parent,
        /// and the current selection must pass isValidRowSelectionForDragAndDrop.
        /// </summary>
        protected override bool IsValidPositionForDragRowInsertion(GridHitInfo position)
        {
            if(!base.IsValidPositionForDragRowInsertion(position))
            {
                return false;
            }

            var row = ((GridControl)GridControl).GetDataSourceRow(position.RowHandle);
            return (row == null || row.ParentRow == null) && isValidRowSelectionForDragAndDrop();
        }

        protected override Rectangle CalcFocusedCellSelectionRect()
        {
            var result = base.CalcFocusedCellSelectionRect();
            // With width 3, the base selection rectangle grows by 1 on each side.
            result = AdjustRectangleByBorderWidth(result, FocusedCellBorderWidth, false);
            return result;
        }

        /// <summary>
        /// Every selected handle must map to a data row, and a child row may be selected only
        /// together with its parent; duplicates collapse in the set, and an empty selection returns
        /// true.
        /// </summary>
        private bool isValidRowSelectionForDragAndDrop()
        {
            var viewRows = new System.Collections.Generic.HashSet<IPortfolioMonitorRow>();
            var gridControl = (GridControl)GridControl;

            foreach(int rowIndex in View.SelectedRows)
            {
                var row = gridControl.GetDataSourceRow(rowIndex);
                if(row == null)
                {
                    // One handle without a data row rejects the whole selection.
                    return false;
                }

                viewRows.Add(row);
            }

            // Runs only after the set is complete, so a parent selected after its child is still
            // found.
            foreach(IPortfolioMonitorRow viewRow in viewRows)
            {
                if(viewRow.ParentRow != null && !viewRows.Contains(viewRow.ParentRow))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
