// Stands in for the DevExpress grid: the painter and handler of a grid view.
using System;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid.Drawing
{
    /// <summary>The paint data of a grid view.</summary>
    public class GridViewDrawArgs : ViewDrawArgs
    {
        public GridViewDrawArgs(GraphicsCache cache, GridViewInfo viewInfo, System.Drawing.Rectangle bounds)
            : base(cache, viewInfo, bounds)
        {
        }

        public new GridViewInfo ViewInfo => (GridViewInfo)base.ViewInfo;
    }

    /// <summary>Draws a grid view: headers, rows and cells.</summary>
    public class GridPainter : BaseViewPainter
    {
        public GridPainter(GridView view) : base(view) { }

        /// <summary>Draws one row.</summary>
        protected virtual void DrawRow(GridViewDrawArgs e, GridRowInfo ri) { throw new NotImplementedException(); }

        /// <summary>Draws one cell of a data row.</summary>
        protected virtual void DrawRegularRowCell(GridViewDrawArgs e, GridCellInfo cell) { throw new NotImplementedException(); }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.Handler
{
    /// <summary>Handles mouse and keys of a grid view.</summary>
    public class GridHandler : BaseViewHandler
    {
        public GridHandler(GridView view) : base(view) { }

        public new GridView View => (GridView)base.View;

        /// <summary>Handles a mouse press; true when handled.</summary>
        protected virtual bool OnMouseDown(MouseEventArgs ev) { throw new NotImplementedException(); }

        /// <summary>Creates the manager of column and band dragging.</summary>
        protected virtual Dragging.GridDragManager CreateDragManager() { throw new NotImplementedException(); }
    }
}
