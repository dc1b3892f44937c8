// Stands in for the DevExpress grid: the layout of a banded grid view (band headers over column headers) and its hit testing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.BandedGrid.ViewInfo
{
    /// <summary>
    /// The layout of a banded view: band headers in as many rows as the bands are deep, a band
    /// without shown children reaching down to the column headers of its columns. The top bands
    /// fixed at the left stay put when the view scrolls sideways; the others scroll.
    /// </summary>
    public class BandedGridViewInfo : GridViewInfo
    {
        /// <summary>Creates the layout of a banded view.</summary>
        public BandedGridViewInfo(BandedGridView view)
            : base(view)
        {
        }

        /// <summary>The view laid out.</summary>
        public new BandedGridView View => (BandedGridView)base.View;

        /// <summary>The band headers: the top bands with their children; each has its band.</summary>
        public GridBandInfoCollection BandsInfo { get; } = new GridBandInfoCollection();

        /// <summary>The band panel's cell above the indicator, kept apart from the band headers (it has no band); null without the indicator.</summary>
        internal GridBandInfoArgs BandIndicatorInfo { get; private set; }

        /// <summary>The line between the fixed columns and those that scroll; empty without fixed columns.</summary>
        internal Rectangle FixedLineBounds { get; private set; }

        /// <summary>The height of one row of band headers.</summary>
        internal int BandRowHeight { get; private set; }

        /// <summary>What lies at a point: as in a grid view, with the bands, and with the band of the column.</summary>
        public override GridHitInfo CalcHitInfo(Point pt)
        {
            GridHitInfo gridHit = base.CalcHitInfo(pt);
            var hit = new BandedGridHitInfo
            {
                HitPoint = pt,
                RowHandle = gridHit.RowHandle,
                Column = gridHit.Column as BandedGridColumn,
                HitTest = BandedGridHitInfo.FromGridHitTest(gridHit.HitTest)
            };
            hit.Band = hit.Column?.OwnerBand;
            if (ViewRects.BandPanel.Contains(pt) && ViewRects.Client.Contains(pt))
            {
                hit.HitTest = BandedGridHitTest.BandPanel;
                GridBandInfoArgs band = findBandHeader(BandsInfo, pt);
                if (band != null)
                {
                    hit.Band = band.Band;
                    hit.HitTest = IsOnSizingEdge(band.Bounds, pt) && band.Band.OptionsBand.AllowSize ? BandedGridHitTest.BandEdge : BandedGridHitTest.Band;
                }
            }
            return hit;
        }

        /// <inheritdoc />
        internal override bool IsFixedColumn(GridColumn column)
        {
            GridBand band = (column as BandedGridColumn)?.OwnerBand;
            return band != null && topBand(band).Fixed == FixedStyle.Left;
        }

        /// <inheritdoc />
        internal override bool IsFixedWidthColumn(GridColumn column)
        {
            GridBand band = (column as BandedGridColumn)?.OwnerBand;
            return base.IsFixedWidthColumn(column) || (band != null && topBand(band).OptionsBand.FixedWidth);
        }

        /// <summary>The part of <paramref name="bounds"/> (of a scrolling band) not hidden under the fixed area; zero wide when all is hidden.</summary>
        protected virtual Rectangle UpdateFixedRange(Rectangle bounds, GridBandInfoArgs bandInfo)
        {
            return ClipToScrollableArea(bounds);
        }

        /// <summary>Sets the drawn state of a band header: pressed while the left button is down on it, hot under the mouse, else normal.</summary>
        protected void CalcBandInfoState(GridBandInfoArgs bandInfo)
        {
            if (bandInfo == null)
                return;
            var grid = View.GridControl;
            bool underMouse = grid != null && grid.IsHandleCreated &&
                bandInfo.Bounds.Contains(grid.PointToClient(System.Windows.Forms.Control.MousePosition));
            if (!underMouse)
                bandInfo.State = DevExpress.Utils.Drawing.ObjectState.Normal;
            else if (System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.Left)
                bandInfo.State = DevExpress.Utils.Drawing.ObjectState.Pressed;
            else
                bandInfo.State = DevExpress.Utils.Drawing.ObjectState.Hot;
        }

        /// <summary>Whether a band stays put when the view scrolls sideways.</summary>
        internal bool IsFixedBand(GridBand band)
        {
            return band != null && topBand(band).Fixed == FixedStyle.Left;
        }

        /// <inheritdoc />
        internal override int CalcBandPanelHeight()
        {
            BandedGridView view = View;
            BandRowHeight = view.GetBandAppearance(null).GetFont().Height + 8;
            if (!view.OptionsView.ShowBands)
                return 0;
            int levels = 0;
            foreach (GridBand band in view.GetOrderedTopBands())
                levels = Math.Max(levels, depth(band));
            return Math.Max(levels, view.OptionsView.MinBandPanelRowCount) * BandRowHeight;
        }

        /// <inheritdoc />
        internal override int CalcNaturalColumnsWidth()
        {
            return View.GetOrderedTopBands().Sum(band => band.Width);
        }

        /// <inheritdoc />
        internal override void CalcHeaders()
        {
            BandedGridView view = View;
            BandsInfo.Clear();
            BandIndicatorInfo = null;
            Rectangle client = ViewRects.Client;
            Rectangle bandPanel = ViewRects.BandPanel;
            Rectangle columnPanel = ViewRects.ColumnPanel;
            int indicator = ViewRects.IndicatorWidth;
            if (indicator > 0 && bandPanel.Height > 0)
            {
                BandIndicatorInfo = new GridBandInfoArgs(null)
                {
                    Type = GridColumnInfoType.Indicator,
                    Bounds = new Rectangle(client.X, bandPanel.Y, indicator, bandPanel.Height),
                    Appearance = view.GetBandAppearance(null)
                };
            }
            AddIndicatorHeader(new Rectangle(client.X, columnPanel.Y, indicator, columnPanel.Height));
            int left = client.X + indicator;
            List<GridColumn> columns = view.GetVisibleColumnsCore();
            int[] widths = CalcColumnWidths(columns, client.Right - left);
            var widthOf = new Dictionary<GridColumn, int>();
            for (int i = 0; i < columns.Count; i++)
                widthOf[columns[i]] = widths[i];
            List<GridBand> tops = view.GetOrderedTopBands();
            int fixedWidth = 0;
            foreach (GridBand band in tops.Where(band => band.Fixed == FixedStyle.Left))
                fixedWidth += measureBand(band, widthOf);
            int fixedColumnsWidth = fixedWidth;
            if (fixedWidth > 0)
                fixedWidth += view.FixedLineWidth;
            int fixedX = left;
            int scrollX = left + fixedWidth - view.LeftCoord;
            int scrollStart = scrollX;
            foreach (GridBand band in tops)
            {
                bool isFixed = band.Fixed == FixedStyle.Left;
                GridBandInfoArgs info = layoutBand(band, isFixed ? fixedX : scrollX, 0, widthOf);
                BandsInfo.Add(info);
                if (isFixed)
                    fixedX += info.Bounds.Width;
                else
                    scrollX += info.Bounds.Width;
            }
            TotalColumnsWidth = scrollX - scrollStart;
            ViewRects.ColumnPanelLeft = left + fixedWidth;
            ScrollableWidth = Math.Max(0, client.Right - ViewRects.ColumnPanelLeft);
            ViewRects.FixedLeft = fixedWidth > 0 ? new Rectangle(left, client.Y, fixedWidth, client.Height) : Rectangle.Empty;
            FixedLineBounds = fixedColumnsWidth > 0 ? new Rectangle(left + fixedColumnsWidth, client.Y, view.FixedLineWidth, client.Height) : Rectangle.Empty;
            int right = Math.Max(fixedX, scrollX);
            ViewRects.DataRectRight = Math.Min(right, client.Right);
            AddEmptyHeader(new Rectangle(right, columnPanel.Y, Math.Max(0, client.Right - right), columnPanel.Height));
        }

        private GridBandInfoArgs layoutBand(GridBand band, int x, int level, Dictionary<GridColumn, int> widthOf)
        {
            BandedGridView view = View;
            Rectangle bandPanel = ViewRects.BandPanel;
            Rectangle columnPanel = ViewRects.ColumnPanel;
            var info = new GridBandInfoArgs(band)
            {
                Type = GridColumnInfoType.ColumnBody,
                Caption = band.Caption,
                Appearance = view.GetBandAppearance(band)
            };
            int top = bandPanel.Y + level * BandRowHeight;
            var children = band.Children.Where(child => child.Visible).ToList();
            int width = 0;
            if (children.Count > 0)
            {
                foreach (GridBand child in children)
                {
                    GridBandInfoArgs childInfo = layoutBand(child, x + width, level + 1, widthOf);
                    info.Children.Add(childInfo);
                    width += childInfo.Bounds.Width;
                }
                info.Bounds = new Rectangle(x, top, width, bandPanel.Height > 0 ? BandRowHeight : 0);
                return info;
            }
            foreach (GridColumn column in view.GetBandVisibleColumns(band))
            {
                int columnWidth = widthOf.TryGetValue(column, out int w) ? w : column.Width;
                GridColumnInfoArgs columnInfo = CreateColumnHeader(column, new Rectangle(x + width, columnPanel.Y, columnWidth, columnPanel.Height));
                ColumnsInfo.Add(columnInfo);
                info.Columns.Add(columnInfo);
                width += columnWidth;
            }
            if (info.Columns.Count == 0)
                width = band.Width;
            info.Bounds = new Rectangle(x, top, width, Math.Max(0, bandPanel.Bottom - top));
            return info;
        }

        private int measureBand(GridBand band, Dictionary<GridColumn, int> widthOf)
        {
            var children = band.Children.Where(child => child.Visible).ToList();
            if (children.Count > 0)
                return children.Sum(child => measureBand(child, widthOf));
            List<GridColumn> columns = View.GetBandVisibleColumns(band);
            return columns.Count > 0 ? columns.Sum(column => widthOf.TryGetValue(column, out int w) ? w : column.Width) : band.Width;
        }

        private GridBandInfoArgs findBandHeader(GridBandInfoCollection bands, Point pt)
        {
            foreach (GridBandInfoArgs info in bands)
            {
                if (info.Band == null || !info.Bounds.Contains(pt))
                    continue;
                if (!IsFixedBand(info.Band) && pt.X < ViewRects.ColumnPanelLeft)
                    continue;
                return findBandHeader(info.Children, pt) ?? info;
            }
            return null;
        }

        private static int depth(GridBand band)
        {
            var children = band.Children.Where(child => child.Visible).ToList();
            return 1 + (children.Count == 0 ? 0 : children.Max(depth));
        }

        private static GridBand topBand(GridBand band)
        {
            while (band.ParentBand != null)
                band = band.ParentBand;
            return band;
        }
    }
}
