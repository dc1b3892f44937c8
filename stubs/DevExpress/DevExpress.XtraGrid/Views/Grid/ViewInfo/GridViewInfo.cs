// Stands in for the DevExpress grid: the layout of a grid view (headers, rows, cells) and its hit testing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>
    /// The layout of a grid view: the border, scroll bars, the header panels, the column headers
    /// and the rows shown from <see cref="GridView.TopRowIndex"/> with their cells, each cell with
    /// its value, text, appearance and the editor layout that paints it.
    /// </summary>
    public class GridViewInfo : BaseViewInfo
    {
        private const int IndicatorDefaultWidth = 14;
        private const int SizingEdgeWidth = 4;
        private static readonly Bitmap MeasureBitmap = new Bitmap(1, 1);
        private int _rowHeight;

        /// <summary>Creates the layout of a grid view.</summary>
        public GridViewInfo(GridView view)
            : base(view)
        {
        }

        /// <summary>The view laid out.</summary>
        public new GridView View => (GridView)base.View;

        /// <summary>The rows shown, from the top.</summary>
        public GridRowInfoCollection RowsInfo { get; } = new GridRowInfoCollection();

        /// <summary>The headers: the indicator, the shown columns and the empty space right of them.</summary>
        public GridColumnsInfo ColumnsInfo { get; } = new GridColumnsInfo();

        /// <summary>The rectangles of the parts.</summary>
        public GridViewRects ViewRects { get; } = new GridViewRects();

        /// <summary>The height of a row without its grid line.</summary>
        public int MinRowHeight { get; protected set; }

        /// <summary>The height of the column header panel.</summary>
        internal int ColumnPanelHeight { get; private set; }

        /// <summary>The height of the band header panel; 0 for a plain grid view.</summary>
        internal int BandPanelHeight { get; set; }

        /// <summary>The width of all shown columns.</summary>
        internal int TotalColumnsWidth { get; set; }

        /// <summary>The width the columns that scroll sideways have.</summary>
        internal int ScrollableWidth { get; set; }

        /// <summary>The height of a row with its grid line.</summary>
        internal int RowHeight => _rowHeight;

        /// <summary>The width of the grid line between rows.</summary>
        internal int HorzLineWidth => View.ShowHorizontalLines ? 1 : 0;

        /// <summary>The width of the grid line between columns.</summary>
        internal int VertLineWidth => View.ShowVerticalLines ? 1 : 0;

        /// <summary>The number of rows that fit whole in the rows area.</summary>
        internal int RowsPerPage => _rowHeight > 0 ? Math.Max(1, ViewRects.Rows.Height / _rowHeight) : 1;

        /// <summary>A Graphics to measure with outside a paint pass.</summary>
        internal static Graphics MeasureGraphics { get; } = Graphics.FromImage(MeasureBitmap);

        /// <summary>
        /// Invalidates the parts of the view that the selection covers. The stand-in repaints the
        /// whole view when the selection changes, so it has no separate rectangles to invalidate.
        /// </summary>
        protected virtual void InvalidateSelectionRectangles()
        {
        }

        /// <summary>Lays the view out in its bounds.</summary>
        public override void Calc(Graphics g, Rectangle bounds)
        {
            base.Calc(g, bounds);
            IsReady = false;
            CalcRects(bounds, false);
            IsReady = true;
            View.UpdateScrollBars(this);
        }

        /// <summary>Lays out the rectangles, the headers and the rows for bounds.</summary>
        public void CalcRects(Rectangle bounds, bool partial)
        {
            Bounds = bounds;
            GridView view = View;
            view.EnsureData();
            calcRowHeights();
            ViewRects.Bounds = bounds;
            int border = getBorderWidth(view.BorderStyle);
            Rectangle scroll = Rectangle.Inflate(bounds, -border, -border);
            if (scroll.Width < 0 || scroll.Height < 0)
                scroll = new Rectangle(bounds.Location, Size.Empty);
            ViewRects.Scroll = scroll;
            int indicator = view.OptionsView.ShowIndicator ? IndicatorDefaultWidth : 0;
            ViewRects.IndicatorWidth = indicator;
            int headerHeight = BandPanelHeight + ColumnPanelHeight;
            int naturalWidth = CalcNaturalColumnsWidth();
            int scrollBarWidth = SystemInformation.VerticalScrollBarWidth;
            int scrollBarHeight = SystemInformation.HorizontalScrollBarHeight;
            int rowsHeight = CalcRowsHeight();
            bool vScroll = view.VertScrollVisibility == ScrollVisibility.Always
                || (view.VertScrollVisibility == ScrollVisibility.Auto && rowsHeight > scroll.Height - headerHeight);
            bool hScroll = view.HorzScrollVisibility == ScrollVisibility.Always
                || (view.HorzScrollVisibility == ScrollVisibility.Auto && !view.OptionsView.ColumnAutoWidth
                    && naturalWidth > scroll.Width - indicator - (vScroll ? scrollBarWidth : 0));
            if (hScroll && !vScroll && view.VertScrollVisibility == ScrollVisibility.Auto)
                vScroll = rowsHeight > scroll.Height - headerHeight - scrollBarHeight;
            Rectangle client = scroll;
            if (vScroll)
                client.Width = Math.Max(0, client.Width - scrollBarWidth);
            if (hScroll)
                client.Height = Math.Max(0, client.Height - scrollBarHeight);
            ViewRects.Client = client;
            ViewRects.BandPanel = new Rectangle(client.X, client.Y, client.Width, BandPanelHeight);
            ViewRects.ColumnPanel = new Rectangle(client.X, client.Y + BandPanelHeight, client.Width, ColumnPanelHeight);
            int rowsTop = client.Y + headerHeight;
            ViewRects.Rows = new Rectangle(client.X, rowsTop, client.Width, Math.Max(0, client.Bottom - rowsTop));
            ColumnsInfo.Clear();
            CalcHeaders();
            View.ClampScrollPositions();
            CalcRowsInfo();
        }

        /// <summary>Lays the rows out again after the view scrolled vertically.</summary>
        public virtual void CalcAfterVertScroll(Graphics g, Rectangle bounds, bool useCache)
        {
            CalcRowsInfo();
        }

        /// <summary>What lies at a point of the grid.</summary>
        public virtual GridHitInfo CalcHitInfo(Point pt)
        {
            var info = new GridHitInfo { HitPoint = pt };
            if (!ViewRects.Bounds.Contains(pt))
                return info;
            if (!ViewRects.Client.Contains(pt))
            {
                if (ViewRects.Scroll.Contains(pt))
                    info.HitTest = pt.X >= ViewRects.Client.Right ? GridHitTest.VScrollBar : GridHitTest.HScrollBar;
                return info;
            }
            if (ViewRects.ColumnPanel.Contains(pt))
            {
                info.HitTest = GridHitTest.ColumnPanel;
                GridColumnInfoArgs header = FindColumnHeader(pt);
                if (header != null)
                {
                    info.Column = header.Column;
                    info.HitTest = IsOnSizingEdge(header.Bounds, pt) && header.Column.OptionsColumn.AllowSize ? GridHitTest.ColumnEdge : GridHitTest.Column;
                }
                return info;
            }
            if (!ViewRects.Rows.Contains(pt))
                return info;
            foreach (GridRowInfo row in RowsInfo)
            {
                if (pt.Y < row.TotalBounds.Top || pt.Y >= row.TotalBounds.Bottom)
                    continue;
                info.RowHandle = row.RowHandle;
                if (!row.IndicatorBounds.IsEmpty && row.IndicatorBounds.Contains(pt))
                {
                    info.HitTest = GridHitTest.RowIndicator;
                    return info;
                }
                info.HitTest = GridHitTest.Row;
                var dataRow = row as GridDataRowInfo;
                if (dataRow != null)
                {
                    foreach (GridCellInfo cell in dataRow.Cells)
                    {
                        if (pt.X >= cell.ColumnInfo.Bounds.Left && pt.X < cell.ColumnInfo.Bounds.Right && isColumnAreaVisible(cell.ColumnInfo, pt.X))
                        {
                            info.Column = cell.Column;
                            info.HitTest = GridHitTest.RowCell;
                            break;
                        }
                    }
                }
                return info;
            }
            info.HitTest = GridHitTest.EmptyRow;
            return info;
        }

        /// <summary>The shown cell of a row and column, or null.</summary>
        public GridCellInfo GetGridCellInfo(int rowHandle, GridColumn column)
        {
            var row = RowsInfo.GetInfoByHandle(rowHandle) as GridDataRowInfo;
            if (row == null || column == null)
                return null;
            foreach (GridCellInfo cell in row.Cells)
            {
                if (cell.Column == column)
                    return cell;
            }
            return null;
        }

        /// <summary>The shown cell a hit is on, or null.</summary>
        public GridCellInfo GetGridCellInfo(GridHitInfo hitInfo)
        {
            return hitInfo == null ? null : GetGridCellInfo(hitInfo.RowHandle, hitInfo.Column);
        }

        /// <summary>Reads the values, texts and appearances of a row's cells again before the row is painted.</summary>
        public void UpdateBeforePaint(GridRowInfo ri)
        {
            var row = ri as GridDataRowInfo;
            if (row == null || !View.IsValidRowHandle(row.RowHandle))
                return;
            row.RowState = View.GetRowCellState(row.RowHandle, null);
            row.BaseAppearance = View.GetRowAppearance(row.RowHandle, row.RowState, false);
            row.Appearance = View.GetRowAppearance(row.RowHandle, row.RowState, true);
            foreach (GridCellInfo cell in row.Cells)
                UpdateCell(cell);
        }

        /// <summary>Works out a cell's state and appearance again.</summary>
        public void UpdateCellAppearance(GridCellInfo cell)
        {
            if (cell?.RowInfo == null || cell.Column == null)
                return;
            cell.State = View.GetRowCellState(cell.RowHandle, cell.Column);
            cell.Appearance = View.GetCellAppearance(cell.RowHandle, cell.Column, cell.State, cell.RowInfo.BaseAppearance);
            cell.ViewInfo?.SetPaintAppearance(cell.Appearance);
        }

        /// <summary>The height the view needs to show all its rows within a rectangle, no more than the rectangle's height.</summary>
        public int CalcRealViewHeight(Rectangle viewRect)
        {
            calcRowHeights();
            int border = getBorderWidth(View.BorderStyle);
            int height = 2 * border + BandPanelHeight + ColumnPanelHeight + CalcRowsHeight();
            return Math.Min(height, viewRect.Height);
        }

        /// <summary>Whether a column stays put when the view scrolls sideways.</summary>
        /// <summary>Whether the column keeps its width when the columns are sized to fill the view.</summary>
        internal virtual bool IsFixedWidthColumn(GridColumn column)
        {
            return column.OptionsColumn.FixedWidth;
        }

        internal virtual bool IsFixedColumn(GridColumn column)
        {
            return false;
        }

        /// <summary>The client area of the view: inside its border.</summary>
        public Rectangle ClientBounds => ViewRects.Client;

        /// <summary>Whether some columns stay put at the left while the rest scroll.</summary>
        protected bool HasFixedColumns => !ViewRects.FixedLeft.IsEmpty;

        /// <summary>Whether a column header is painted in the fixed area at the left.</summary>
        protected bool IsFixedLeftPaint(GridColumnInfoArgs columnInfo)
        {
            return columnInfo?.Column != null && IsFixedColumn(columnInfo.Column);
        }

        /// <summary>The part of <paramref name="bounds"/> (of a scrolling column) not hidden under the fixed area; zero wide when all is hidden.</summary>
        protected virtual Rectangle UpdateFixedRange(Rectangle bounds, GridColumnInfoArgs columnInfo)
        {
            return ClipToScrollableArea(bounds);
        }

        /// <summary>The part of <paramref name="bounds"/> right of the fixed area; zero wide when all lies under it.</summary>
        protected Rectangle ClipToScrollableArea(Rectangle bounds)
        {
            Rectangle fixedLeft = ViewRects.FixedLeft;
            if (fixedLeft.IsEmpty || bounds.Left >= fixedLeft.Right)
                return bounds;
            if (bounds.Right <= fixedLeft.Right)
                return new Rectangle(bounds.X, bounds.Y, 0, bounds.Height);
            return Rectangle.FromLTRB(fixedLeft.Right, bounds.Top, bounds.Right, bounds.Bottom);
        }

        /// <summary>
        /// The editor layout a shown cell paints with, read again from the cell's value. Its
        /// coordinates are relative to the cell's value rectangle: the caller offsets it to where
        /// it paints. The cell's next layout lays it out anew.
        /// </summary>
        protected BaseEditViewInfo RequestCellEditViewInfo(GridCellInfo cellInfo)
        {
            if (cellInfo?.RowInfo == null || cellInfo.Column == null)
                return null;
            UpdateCell(cellInfo);
            cellInfo.ViewInfo?.Offset(-cellInfo.CellValueRect.X, -cellInfo.CellValueRect.Y);
            return cellInfo.ViewInfo;
        }

        /// <summary>The shown row of a row handle, or null.</summary>
        public GridRowInfo GetGridRowInfo(int rowHandle)
        {
            return RowsInfo.GetInfoByHandle(rowHandle);
        }

        /// <summary>The height of the band panel; 0 for a plain grid view.</summary>
        internal virtual int CalcBandPanelHeight()
        {
            return 0;
        }

        /// <summary>The width of the shown columns as they are set.</summary>
        internal virtual int CalcNaturalColumnsWidth()
        {
            return View.GetVisibleColumnsCore().Sum(column => column.Width);
        }

        /// <summary>Lays out the headers: the indicator, the columns and the empty space, and the rectangles that follow from them.</summary>
        internal virtual void CalcHeaders()
        {
            Rectangle panel = ViewRects.ColumnPanel;
            int left = ViewRects.Client.X + ViewRects.IndicatorWidth;
            AddIndicatorHeader(new Rectangle(ViewRects.Client.X, panel.Y, ViewRects.IndicatorWidth, panel.Height));
            List<GridColumn> columns = View.GetVisibleColumnsCore();
            int available = ViewRects.Client.Right - left;
            int[] widths = CalcColumnWidths(columns, available);
            int x = left - View.LeftCoord;
            for (int i = 0; i < columns.Count; i++)
            {
                ColumnsInfo.Add(CreateColumnHeader(columns[i], new Rectangle(x, panel.Y, widths[i], panel.Height)));
                x += widths[i];
            }
            TotalColumnsWidth = widths.Sum();
            ScrollableWidth = Math.Max(0, available);
            ViewRects.ColumnPanelLeft = left;
            ViewRects.FixedLeft = Rectangle.Empty;
            ViewRects.DataRectRight = Math.Min(x, ViewRects.Client.Right);
            AddEmptyHeader(new Rectangle(x, panel.Y, Math.Max(0, ViewRects.Client.Right - x), panel.Height));
        }

        /// <summary>Adds the indicator's header when the view shows the indicator.</summary>
        internal void AddIndicatorHeader(Rectangle bounds)
        {
            if (bounds.Width <= 0)
                return;
            ColumnsInfo.Add(new GridColumnInfoArgs(null)
            {
                Type = GridColumnInfoType.Indicator,
                Bounds = bounds,
                Appearance = View.GetHeaderAppearance(null)
            });
        }

        /// <summary>Adds the header of the space right of the columns.</summary>
        internal void AddEmptyHeader(Rectangle bounds)
        {
            if (bounds.Width <= 0)
                return;
            ColumnsInfo.Add(new GridColumnInfoArgs(null)
            {
                Type = GridColumnInfoType.EmptyColumn,
                Bounds = bounds,
                Appearance = View.GetHeaderAppearance(null)
            });
        }

        /// <summary>Makes the header of a column.</summary>
        internal GridColumnInfoArgs CreateColumnHeader(GridColumn column, Rectangle bounds)
        {
            return new GridColumnInfoArgs(column)
            {
                Type = GridColumnInfoType.ColumnBody,
                Bounds = bounds,
                Caption = column.HeaderText,
                Appearance = View.GetHeaderAppearance(column)
            };
        }

        /// <summary>
        /// The widths of columns: as set, or, when the view stretches its columns to its width,
        /// with the columns that are not of fixed width scaled so that all fill the space.
        /// </summary>
        internal int[] CalcColumnWidths(IList<GridColumn> columns, int available)
        {
            var widths = columns.Select(column => column.Width).ToArray();
            if (!View.OptionsView.ColumnAutoWidth || columns.Count == 0 || available <= 0)
                return widths;
            int fixedWidth = 0;
            int flexibleWidth = 0;
            for (int i = 0; i < columns.Count; i++)
            {
                if (IsFixedWidthColumn(columns[i]))
                    fixedWidth += widths[i];
                else
                    flexibleWidth += widths[i];
            }
            int space = available - fixedWidth;
            if (flexibleWidth <= 0 || space <= 0)
                return widths;
            int last = -1;
            int used = 0;
            for (int i = 0; i < columns.Count; i++)
            {
                if (IsFixedWidthColumn(columns[i]))
                    continue;
                widths[i] = Math.Max(columns[i].MinWidth, (int)((long)widths[i] * space / flexibleWidth));
                used += widths[i];
                last = i;
            }
            if (last >= 0)
                widths[last] = Math.Max(columns[last].MinWidth, widths[last] + space - used);
            return widths;
        }

        /// <summary>The column header at a point of the header panel, or null.</summary>
        internal GridColumnInfoArgs FindColumnHeader(Point pt)
        {
            GridColumnInfoArgs found = null;
            foreach (GridColumnInfoArgs info in ColumnsInfo)
            {
                if (info.Type == GridColumnInfoType.ColumnBody && info.Bounds.Contains(pt) && isColumnAreaVisible(info, pt.X))
                    found = info;
            }
            return found;
        }

        /// <summary>Whether a point is on the sizing edge of a header.</summary>
        internal static bool IsOnSizingEdge(Rectangle header, Point pt)
        {
            return pt.X >= header.Right - SizingEdgeWidth && pt.X < header.Right + 1;
        }

        /// <summary>The total height of the rows as they would be laid out.</summary>
        internal int CalcRowsHeight()
        {
            int count = View.RowCount;
            if (!View.OptionsView.RowAutoHeight)
                return count * _rowHeight;
            int height = 0;
            for (int handle = 0; handle < count; handle++)
                height += calcAutoRowHeight(handle);
            return height;
        }

        /// <summary>Lays out the rows shown from the top row, with their cells.</summary>
        internal void CalcRowsInfo()
        {
            RowsInfo.Clear();
            GridView view = View;
            Rectangle rows = ViewRects.Rows;
            int y = rows.Y;
            int count = view.RowCount;
            int indicator = ViewRects.IndicatorWidth;
            for (int handle = view.TopRowIndex; handle < count && y < rows.Bottom; handle++)
            {
                int height = view.OptionsView.RowAutoHeight ? calcAutoRowHeight(handle) : _rowHeight;
                var row = new GridDataRowInfo();
                row.RowHandle = handle;
                row.RowLineHeight = height;
                row.TotalBounds = new Rectangle(rows.X, y, rows.Width, height);
                row.DataBounds = new Rectangle(rows.X + indicator, y, Math.Max(0, ViewRects.DataRectRight - rows.X - indicator), height);
                row.IndicatorBounds = indicator > 0 ? new Rectangle(rows.X, y, indicator, height) : Rectangle.Empty;
                row.RowState = view.GetRowCellState(handle, null);
                row.BaseAppearance = view.GetRowAppearance(handle, row.RowState, false);
                row.Appearance = view.GetRowAppearance(handle, row.RowState, true);
                foreach (GridColumnInfoArgs columnInfo in ColumnsInfo)
                {
                    if (columnInfo.Type != GridColumnInfoType.ColumnBody)
                        continue;
                    var cell = new GridCellInfo(columnInfo, row);
                    cell.Bounds = new Rectangle(columnInfo.Bounds.X, y, Math.Max(0, columnInfo.Bounds.Width - VertLineWidth), Math.Max(0, height - HorzLineWidth));
                    UpdateCell(cell);
                    row.Cells.Add(cell);
                }
                if (HorzLineWidth > 0)
                    row.Lines.Add(new IndentInfo(new Rectangle(row.DataBounds.X, y + height - 1, row.DataBounds.Width, 1), getLineAppearance()));
                RowsInfo.Add(row);
                y += height;
            }
            ViewRects.EmptyRows = new Rectangle(rows.X, y, rows.Width, Math.Max(0, rows.Bottom - y));
        }

        /// <summary>Reads a cell's value, text, state and appearance and lays out the editor that paints it.</summary>
        internal void UpdateCell(GridCellInfo cell)
        {
            GridView view = View;
            int handle = cell.RowHandle;
            GridColumn column = cell.Column;
            cell.CellValueRect = cell.Bounds;
            cell.CellValue = view.GetRowCellValue(handle, column);
            cell.State = view.GetRowCellState(handle, column);
            cell.Appearance = view.GetCellAppearance(handle, column, cell.State, cell.RowInfo.BaseAppearance);
            cell.DisplayText = view.GetDisplayText(handle, column, cell.CellValue);
            RepositoryItem item = view.GetRowCellRepositoryItem(handle, column, false);
            bool plainText = item is RepositoryItemButtonEdit && !showButtons(column, cell);
            BaseEditViewInfo editInfo = plainText ? new TextEditViewInfo(item) : item.CreateViewInfo();
            cell.EditPainter = plainText ? new TextEditPainter() : item.CreatePainter();
            editInfo.Bounds = cell.CellValueRect;
            editInfo.EditValue = cell.CellValue;
            editInfo.SetPaintAppearance(cell.Appearance);
            editInfo.IsCellSelected = (cell.State & GridRowCellState.Selected) != 0;
            editInfo.CalcViewInfo(MeasureGraphics);
            editInfo.SetDisplayText(cell.DisplayText);
            cell.ViewInfo = editInfo;
            cell.CellButtonRect = editInfo is ButtonEditViewInfo && editInfo.ContentRect.Right < editInfo.BorderRect.Right
                ? new Rectangle(editInfo.ContentRect.Right, editInfo.Bounds.Y, editInfo.Bounds.Right - editInfo.ContentRect.Right, editInfo.Bounds.Height)
                : Rectangle.Empty;
        }

        /// <summary>Whether an x of a column lies in the part of the view where the column shows, not under the fixed columns.</summary>
        private bool isColumnAreaVisible(GridColumnInfoArgs info, int x)
        {
            if (info.Column == null || IsFixedColumn(info.Column))
                return true;
            return x >= ViewRects.ColumnPanelLeft;
        }

        private bool showButtons(GridColumn column, GridCellInfo cell)
        {
            switch (column.ShowButtonMode)
            {
                case ShowButtonModeEnum.ShowAlways:
                    return true;
                case ShowButtonModeEnum.ShowOnlyInEditor:
                    return false;
                case ShowButtonModeEnum.ShowForFocusedRow:
                    return (cell.State & GridRowCellState.RowFocused) != 0;
                default:
                    return (cell.State & GridRowCellState.CellFocused) != 0;
            }
        }

        private void calcRowHeights()
        {
            GridView view = View;
            Font rowFont = GridAppearanceDefaults.Layer(GridAppearanceDefaults.Row, view.Appearance.Row).GetFont();
            int height = rowFont.Height + 5;
            foreach (GridColumn column in view.GetVisibleColumnsCore())
            {
                if (column.AppearanceCell.Options.UseFont)
                    height = Math.Max(height, column.AppearanceCell.Font.Height + 5);
            }
            MinRowHeight = height;
            _rowHeight = height + HorzLineWidth;
            Font headerFont = view.GetHeaderAppearance(null).GetFont();
            ColumnPanelHeight = view.OptionsView.ShowColumnHeaders ? headerFont.Height + 8 : 0;
            BandPanelHeight = CalcBandPanelHeight();
        }

        private int calcAutoRowHeight(int rowHandle)
        {
            GridView view = View;
            int height = MinRowHeight;
            foreach (GridColumn column in view.GetVisibleColumnsCore())
            {
                string text = view.GetRowCellDisplayText(rowHandle, column);
                if (string.IsNullOrEmpty(text))
                    continue;
                Font font = view.GetCellFont(column);
                Size size = TextRenderer.MeasureText(MeasureGraphics, text, font, new Size(Math.Max(1, column.Width - 6), int.MaxValue), TextFormatFlags.WordBreak);
                height = Math.Max(height, size.Height + 4);
            }
            return height + HorzLineWidth;
        }

        private AppearanceObject getLineAppearance()
        {
            return GridAppearanceDefaults.Create(SystemColors.ControlLight, SystemColors.ControlText);
        }

        private static int getBorderWidth(BorderStyles style)
        {
            switch (style)
            {
                case BorderStyles.NoBorder:
                    return 0;
                case BorderStyles.Style3D:
                    return 2;
                default:
                    return 1;
            }
        }
    }
}
