// Stands in for the DevExpress grid: drags column and band headers of a banded grid view.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;

namespace DevExpress.XtraGrid.Dragging
{
    /// <summary>
    /// Drags the headers of a banded view: a column moves among the columns of its band, a band
    /// among its sibling bands (the <see cref="BandPositionInfo.DestinationCollection"/>).
    /// </summary>
    public class BandedGridDragManager : GridDragManager
    {
        /// <summary>Creates the drag manager of a banded view.</summary>
        public BandedGridDragManager(BandedGridView view)
            : base(view)
        {
        }

        /// <summary>The view dragged in.</summary>
        public new BandedGridView View => (BandedGridView)base.View;

        /// <inheritdoc />
        internal override PositionInfo CalcPosition(Point pt)
        {
            var viewInfo = View.GetViewInfo() as BandedGridViewInfo;
            if (viewInfo == null)
                return new PositionInfo();
            var band = DragObject as GridBand;
            if (band != null)
                return calcBandPosition(viewInfo, band, pt);
            var column = DragObject as BandedGridColumn;
            GridBandInfoArgs owner = column?.OwnerBand == null ? null : viewInfo.BandsInfo.FindBand(column.OwnerBand);
            if (owner == null)
                return base.CalcPosition(pt);
            Rectangle panel = viewInfo.ViewRects.ColumnPanel;
            if (pt.Y < panel.Top - 30 || pt.Y > panel.Bottom + 30)
                return base.CalcPosition(pt);
            // This stub moves a column only among its own band's columns, whereas DevExpress can
            // also drop a column into another band when the view allows it.
            return CalcInsertPosition(owner.Columns.ToList(), pt, panel);
        }

        /// <inheritdoc />
        internal override void ApplyDrop(PositionInfo position)
        {
            var band = DragObject as GridBand;
            if (band != null)
            {
                var bandPosition = position as BandPositionInfo;
                GridBandCollection destination = bandPosition?.DestinationCollection;
                if (destination == null || position.Index < 0)
                    return;
                List<GridBand> shown = destination.Where(b => b.Visible).ToList();
                int target = position.Index < shown.Count ? destination.IndexOf(shown[position.Index]) : destination.Count;
                int current = destination.IndexOf(band);
                if (current >= 0 && current < target)
                    target--;
                if (current != target || band.Collection != destination)
                    destination.MoveTo(target, band);
                return;
            }
            var column = DragObject as BandedGridColumn;
            if (column?.OwnerBand == null || position.Index < 0)
            {
                base.ApplyDrop(position);
                return;
            }
            List<GridColumn> siblings = View.GetBandVisibleColumns(column.OwnerBand);
            int index = Math.Min(position.Index, siblings.Count);
            GridColumn before = index < siblings.Count ? siblings[index] : null;
            if (before == column)
                return;
            View.NormalizeShownColumns();
            List<GridColumn> shownColumns = View.ShownColumns;
            int targetIndex = before != null ? shownColumns.IndexOf(before) : shownColumns.IndexOf(siblings[siblings.Count - 1]) + 1;
            int currentIndex = shownColumns.IndexOf(column);
            if (currentIndex >= 0 && currentIndex < targetIndex)
                targetIndex--;
            column.VisibleIndex = targetIndex;
        }

        private PositionInfo calcBandPosition(BandedGridViewInfo viewInfo, GridBand band, Point pt)
        {
            GridBandCollection siblings = band.Collection;
            var position = new BandPositionInfo { DestinationCollection = siblings };
            if (siblings == null)
                return position;
            GridBandInfoArgs parent = band.ParentBand == null ? null : viewInfo.BandsInfo.FindBand(band.ParentBand);
            GridBandInfoCollection infos = parent != null ? parent.Children : viewInfo.BandsInfo;
            var headers = infos.Where(info => info.Band != null && siblings.Contains(info.Band)).ToList();
            Rectangle panel = viewInfo.ViewRects.BandPanel;
            if (pt.Y < panel.Top - 30 || pt.Y > viewInfo.ViewRects.ColumnPanel.Bottom + 30)
            {
                position.Index = -1;
                position.Valid = false;
                return position;
            }
            position.Valid = true;
            int index = 0;
            int x = headers.Count > 0 ? headers[0].Bounds.Left : panel.Left;
            foreach (GridBandInfoArgs header in headers)
            {
                if (pt.X < header.Bounds.Left + header.Bounds.Width / 2)
                {
                    x = header.Bounds.Left;
                    break;
                }
                index++;
                x = header.Bounds.Right;
            }
            position.Index = index;
            int top = headers.Count > 0 ? headers[0].Bounds.Top : panel.Top;
            int height = headers.Count > 0 ? headers[0].Bounds.Height : panel.Height;
            position.Bounds = new Rectangle(x, top, 1, Math.Max(1, height));
            return position;
        }
    }
}
