// Stands in for the DevExpress grid: the mouse and key handler of a banded grid view.
using System.Drawing;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Dragging;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.BandedGrid.Handler
{
    /// <summary>Handles a banded view as a grid view, and besides sizes bands by their header edges and drags band headers.</summary>
    public class BandedGridHandler : GridHandler
    {
        private GridBand _sizingBand;

        /// <summary>Creates the handler of a banded view.</summary>
        public BandedGridHandler(BandedGridView view)
            : base(view)
        {
        }

        /// <summary>The view handled.</summary>
        public new BandedGridView View => (BandedGridView)base.View;

        /// <summary>What the mouse is doing, as the view reports it.</summary>
        internal BandedGridState CurrentState
        {
            get
            {
                bool band = (DownHitInfo as BandedGridHitInfo)?.HitTest == BandedGridHitTest.Band || _sizingBand != null;
                switch (State)
                {
                    case HandlerState.HeaderDown:
                        return band ? BandedGridState.BandDown : BandedGridState.ColumnDown;
                    case HandlerState.HeaderDragging:
                        return DragManager?.DragObject is GridBand ? BandedGridState.BandDragging : BandedGridState.ColumnDragging;
                    case HandlerState.Sizing:
                        return _sizingBand != null ? BandedGridState.BandSizing : BandedGridState.ColumnSizing;
                    default:
                        return BandedGridState.Normal;
                }
            }
        }

        /// <summary>Creates the manager that drags column and band headers.</summary>
        protected override GridDragManager CreateDragManager()
        {
            return new BandedGridDragManager(View);
        }

        /// <inheritdoc />
        internal override GridHitInfo CalcHitInfo(Point pt)
        {
            return View.CalcHitInfo(pt);
        }

        /// <inheritdoc />
        internal override bool IsHeaderHit(GridHitInfo hit)
        {
            return base.IsHeaderHit(hit) || (hit as BandedGridHitInfo)?.HitTest == BandedGridHitTest.Band;
        }

        /// <inheritdoc />
        internal override bool IsSizingEdge(GridHitInfo hit)
        {
            return base.IsSizingEdge(hit) || (hit as BandedGridHitInfo)?.HitTest == BandedGridHitTest.BandEdge;
        }

        /// <inheritdoc />
        internal override bool StartSizing(GridHitInfo hit, Point pt)
        {
            var bandedHit = hit as BandedGridHitInfo;
            if (bandedHit == null || bandedHit.HitTest != BandedGridHitTest.BandEdge || bandedHit.Band == null)
                return base.StartSizing(hit, pt);
            var viewInfo = View.GetViewInfo() as BandedGridViewInfo;
            GridBandInfoArgs info = viewInfo?.BandsInfo.FindBand(bandedHit.Band);
            if (info == null)
                return false;
            _sizingBand = bandedHit.Band;
            BeginSizing(pt, info.Bounds, 10);
            return true;
        }

        /// <inheritdoc />
        internal override void EndSizing(Point pt)
        {
            GridBand band = _sizingBand;
            if (band == null)
            {
                base.EndSizing(pt);
                return;
            }
            (View.Painter as Grid.Drawing.GridPainter)?.HideSizerLine();
            _sizingBand = null;
            // This stub keeps the width at 1 or more, whereas DevExpress limits a band to its
            // MinWidth.
            band.Width = System.Math.Max(1, band.Width + GetSizedWidth(pt) - SizingStartWidth);
        }

        /// <inheritdoc />
        internal override object GetDragObject(GridHitInfo hit)
        {
            var bandedHit = hit as BandedGridHitInfo;
            if (bandedHit != null && bandedHit.HitTest == BandedGridHitTest.Band)
                return bandedHit.Band;
            return base.GetDragObject(hit);
        }

        /// <inheritdoc />
        internal override bool CanDrag(object dragObject)
        {
            var band = dragObject as GridBand;
            if (band != null)
                return band.OptionsBand.AllowMove;
            return base.CanDrag(dragObject);
        }

        /// <inheritdoc />
        internal override void OnHeaderClick(GridHitInfo hit)
        {
            if ((hit as BandedGridHitInfo)?.HitTest == BandedGridHitTest.Band)
                return;
            base.OnHeaderClick(hit);
        }
    }
}
