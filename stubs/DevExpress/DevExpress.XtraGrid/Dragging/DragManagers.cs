// Stands in for the DevExpress grid: dragging of columns and bands in the headers.
using System;
using System.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Dragging
{
    /// <summary>Where a dragged header would go.</summary>
    public class PositionInfo
    {
        public int Index { get; set; } = -1;
        public bool Valid { get; set; }
        public Rectangle Bounds { get; set; }
    }

    /// <summary>Where a dragged band would go.</summary>
    public class BandPositionInfo : PositionInfo
    {
        public GridBandCollection DestinationCollection { get; set; }
    }

    /// <summary>Drags column headers of a grid view and shows where they would drop.</summary>
    public class GridDragManager
    {
        public GridDragManager(GridView view) { View = view; }

        public GridView View { get; }
        public GridViewInfo ViewInfo => throw new NotImplementedException();
        public PositionInfo LastPosition { get; protected set; }

        protected virtual bool UseArrows => true;
        public virtual void ShowDropTargetHighlighting() { throw new NotImplementedException(); }
        public virtual bool HideDropTargetHighlighting() { throw new NotImplementedException(); }
        protected virtual void ShowTargetCore(PositionInfo info, bool hide) { throw new NotImplementedException(); }
    }

    /// <summary>Drags column and band headers of a banded grid view.</summary>
    public class BandedGridDragManager : GridDragManager
    {
        public BandedGridDragManager(BandedGridView view) : base(view) { }

        public new BandedGridView View => (BandedGridView)base.View;
    }
}
