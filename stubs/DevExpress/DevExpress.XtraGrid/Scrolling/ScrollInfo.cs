// Stands in for the DevExpress grid: the scroll bar state of a view.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;

namespace DevExpress.XtraGrid.Scrolling
{
    /// <summary>The scroll bar state of a view: whether the vertical scroll bar shows; the layout sets it and reads it back.</summary>
    public class ScrollInfo
    {
        private readonly LayoutView _view;

        internal ScrollInfo(LayoutView view)
        {
            _view = view;
        }

        /// <summary>Whether the vertical scroll bar shows.</summary>
        public bool VScrollVisible { get; set; }

        /// <summary>Shows and sets the grid's vertical scroll bar for a laid out view.</summary>
        internal void Update(LayoutViewInfo viewInfo)
        {
            GridControl grid = _view.GridControl;
            if (grid == null || grid.MainView != _view)
                return;
            VScrollBar scroll = grid.VScrollBar;
            if (VScrollVisible)
            {
                Rectangle client = viewInfo.ClientRect;
                scroll.Bounds = new Rectangle(client.Right, client.Top, SystemInformation.VerticalScrollBarWidth, client.Height);
                scroll.Minimum = 0;
                scroll.Maximum = Math.Max(0, viewInfo.TotalCardRows - 1);
                scroll.LargeChange = Math.Max(1, viewInfo.RowsPerPage);
                scroll.SmallChange = 1;
                scroll.Value = Math.Min(scroll.Maximum, _view.VisibleRecordIndex / Math.Max(1, viewInfo.CardsPerRow));
            }
            if (scroll.Visible != VScrollVisible)
                scroll.Visible = VScrollVisible;
            if (grid.HScrollBar.Visible)
                grid.HScrollBar.Visible = false;
        }
    }
}
