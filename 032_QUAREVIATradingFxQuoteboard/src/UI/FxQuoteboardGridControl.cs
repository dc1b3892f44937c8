/*
 * A grid control that moves focus to the order size field when a left click lands in that column
 * of a card, swallows Return and Tab, and publishes the area being repainted. WndProc copies the
 * window's update region into InvalidatedRegion before the base paint handling and swaps it back
 * to a shared empty region afterwards. Paint code therefore sees the invalidated area only while
 * WM_PAINT is being processed. It also registers FxQuoteboardViewInfoRegistrator so that the
 * custom layout view gets its own view info.
 */
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Utility;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Layout;

namespace QUAREVIA.Trading.FxQuoteboard.UI
{
    /// <summary>
    /// Replaces the standard <see cref="GridControl"/> to focus the order size field on a left mouse click
    /// and to ignore Return and Tab keys.
    /// </summary>
    internal sealed class FxQuoteboardGridControl : GridControl
    {
        #region · Constructors ·

        public FxQuoteboardGridControl(string orderSizeColumnName)
        {
            _emptyRegion = new Region();
            InvalidatedRegion = _emptyRegion;
            _orderSizeColumnName = orderSizeColumnName;
        }

        #endregion

        #region · Public Members ·

        /// <summary>
        /// Invalidated area since the end of last <see cref="WM_PAINT"/> processing.
        /// Initialized on receiving <see cref="WM_PAINT"/>.
        /// </summary>
        public Region InvalidatedRegion { get; private set; }

        #endregion

        #region · Overridden Methods ·

        protected override void WndProc(ref Message m)
        {
            // WM_PARENTNOTIFY with WM_LBUTTONDOWN arrives when a child window, such as an open
            // editor, is clicked. Its lParam packs the cursor position in this control's client
            // coordinates, with x in the low word and y in the high word.
            if (m.Msg == WM_PARENTNOTIFY && m.WParam.ToInt32() == WM_LBUTTONDOWN)
            {
                var mousePosition = new Point(m.LParam.ToInt32());
                var view = (LayoutView)MainView;
                var hitInfo = view.CalcHitInfo(mousePosition);
                if (view.IsValidRowHandle(hitInfo.RowHandle) && hitInfo.Column != null && hitInfo.Column.FieldName == _orderSizeColumnName)
                {
                    // The open editor is closed before focus moves to the clicked row's order size
                    // column.
                    view.CloseEditor();
                    view.FocusedRowHandle = hitInfo.RowHandle;
                    view.FocusedColumn = view.Columns[_orderSizeColumnName];
                }
            }
            if (m.Msg == WM_PAINT)
            {
                // The update region is read before base processing because painting validates the
                // window and empties the region.
                var hRgn = Win32.CreateRectRgn(0, 0, 0, 0);
                // winapi changes the second parameter if there is an area to invalidate
                Win32.GetUpdateRgn(Handle, hRgn, false);
                // Region.FromHrgn builds a GDI+ region from the handle, so the GDI handle can be
                // deleted right after.
                InvalidatedRegion = Region.FromHrgn(hRgn);
                Win32.DeleteObject(hRgn);
            }

            base.WndProc(ref m);

            if (m.Msg == WM_PAINT)
            {
                InvalidatedRegion.Dispose();
                InvalidatedRegion = _emptyRegion;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                InvalidatedRegion.Dispose();
                _emptyRegion.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);
            collection.Add(new FxQuoteboardViewInfoRegistrator());
        }

        #endregion

        #region · Private Members ·

        private const uint WM_PAINT = 0x000F;
        private const uint WM_PARENTNOTIFY = 0x0210;
        private const int WM_LBUTTONDOWN = 0x201;

        private readonly Region _emptyRegion;
        private readonly string _orderSizeColumnName;

        #endregion
    }
}
