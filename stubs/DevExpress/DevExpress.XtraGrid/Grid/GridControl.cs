// Stands in for the DevExpress grid: the control that hosts a view over a data source.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraPrinting;
using VScrollBar = System.Windows.Forms.VScrollBar;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// A grid: it shows its data source through its main view. The view's layout, painter and
    /// mouse and key handler come from the view kind registered under the view's name, so a
    /// derived grid adds its own kinds in <see cref="RegisterAvailableViewsCore"/>.
    /// </summary>
    public class GridControl : BaseControl, IPrintable, ISupportInitialize
    {
        /// <summary>The handle of no row.</summary>
        public const int InvalidRowHandle = int.MinValue + 1;

        private readonly ViewRepositoryCollection _viewCollection;
        private readonly VScrollBar _vScrollBar;
        private readonly HScrollBar _hScrollBar;
        private InfoCollection _availableViews;
        private BaseView _mainView;
        private object _dataSource;
        private int _updateCount;
        private int _initCount;
        private bool _isSelecting;

        /// <summary>Creates an empty grid.</summary>
        public GridControl()
        {
            _viewCollection = new ViewRepositoryCollection(this);
            _vScrollBar = new VScrollBar { Visible = false, TabStop = false };
            _hScrollBar = new HScrollBar { Visible = false, TabStop = false };
            _vScrollBar.Scroll += onVScroll;
            _hScrollBar.Scroll += onHScroll;
            Controls.Add(_vScrollBar);
            Controls.Add(_hScrollBar);
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        /// <summary>Raised for a key the grid is about to handle; a handler may mark it handled.</summary>
        public event KeyEventHandler ProcessGridKey;

        /// <summary>The rows shown: a DataTable, a DataView, a list or any enumerable.</summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                if (ReferenceEquals(_dataSource, value))
                    return;
                _dataSource = value;
                _mainView?.SetDataSource(value);
            }
        }

        /// <summary>The view showing the rows.</summary>
        public BaseView MainView
        {
            get => _mainView;
            set
            {
                if (_mainView == value)
                    return;
                _mainView?.HideEditorInternal();
                _mainView = value;
                if (_mainView != null)
                {
                    if (!_viewCollection.Contains(_mainView))
                        _viewCollection.Add(_mainView);
                    if (_mainView.GridControl != this)
                        _mainView.GridControl = this;
                    _mainView.SetDataSource(_dataSource);
                }
                LayoutChangedCore();
            }
        }

        /// <summary>The views of the grid.</summary>
        public ViewRepositoryCollection ViewCollection => _viewCollection;

        /// <summary>The editor settings the grid's columns use.</summary>
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        /// <summary>Whether the grid or its in-place editor has the focus.</summary>
        public bool IsFocused => Focused || ContainsFocus;

        /// <summary>The view kinds the grid can create, registered on first use.</summary>
        internal InfoCollection AvailableViews
        {
            get
            {
                if (_availableViews == null)
                {
                    _availableViews = new InfoCollection();
                    RegisterAvailableViewsCore(_availableViews);
                }
                return _availableViews;
            }
        }

        /// <summary>Whether painting and layout are held back by <see cref="BeginUpdate"/> or initialization.</summary>
        internal bool IsLockUpdate => _updateCount > 0 || _initCount > 0;

        /// <summary>The vertical scroll bar the views use.</summary>
        internal VScrollBar VScrollBar => _vScrollBar;

        /// <summary>The horizontal scroll bar the views use.</summary>
        internal HScrollBar HScrollBar => _hScrollBar;

        /// <summary>Stops repainting until <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate()
        {
            _updateCount++;
        }

        /// <summary>Ends a <see cref="BeginUpdate"/>; the last one lays the view out again and repaints.</summary>
        public void EndUpdate()
        {
            if (_updateCount > 0 && --_updateCount == 0)
                LayoutChangedCore();
        }

        /// <summary>Starts initialization by a designer.</summary>
        void ISupportInitialize.BeginInit()
        {
            _initCount++;
        }

        /// <summary>Ends initialization by a designer.</summary>
        void ISupportInitialize.EndInit()
        {
            if (_initCount > 0 && --_initCount == 0)
                LayoutChangedCore();
        }

        /// <summary>The registered kind of a name; a later registration of a name wins over an earlier one.</summary>
        internal BaseInfoRegistrator GetRegistrator(string viewName)
        {
            InfoCollection views = AvailableViews;
            for (int i = views.Count - 1; i >= 0; i--)
            {
                if (views[i].ViewName == viewName)
                    return views[i];
            }
            return null;
        }

        /// <summary>Registers the view kinds the grid can create: the grid view, the banded grid view and the card layout view.</summary>
        protected virtual void RegisterAvailableViewsCore(InfoCollection collection)
        {
            collection.Add(new GridInfoRegistrator());
            collection.Add(new BandedGridInfoRegistrator());
            collection.Add(new LayoutViewInfoRegistrator());
        }

        /// <summary>Raises a key down of the active in-place editor: the main view handles it as its own key.</summary>
        protected virtual void RaiseEditorKeyDown(KeyEventArgs e)
        {
            _mainView?.OnEditorKeyDown(e);
        }

        /// <summary>Raises a key press of the active in-place editor: the main view handles it as its own key.</summary>
        protected virtual void RaiseEditorKeyPress(KeyPressEventArgs e)
        {
            _mainView?.OnEditorKeyPress(e);
        }

        internal void OnEditorKeyDown(KeyEventArgs e)
        {
            RaiseEditorKeyDown(e);
        }

        internal void OnEditorKeyPress(KeyPressEventArgs e)
        {
            RaiseEditorKeyPress(e);
        }

        /// <summary>Lays the main view out again and repaints, unless updates are held back.</summary>
        internal void LayoutChangedCore()
        {
            if (IsLockUpdate)
                return;
            _mainView?.ResetViewInfoCore();
            Invalidate();
        }

        /// <summary>Forgets the registered kinds and the parts the views made from them.</summary>
        internal void ResetRegistrations()
        {
            _availableViews = null;
            foreach (BaseView view in _viewCollection)
                view.ResetParts();
        }

        /// <summary>Paints the main view.</summary>
        protected override BaseControlPainter CreatePainter()
        {
            return new GridControlPainter(this);
        }

        /// <inheritdoc />
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _mainView?.ResetViewInfoCore();
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Focused && !ContainsFocus)
                Focus();
            base.OnMouseDown(e);
            var args = DXMouseEventArgs.GetMouseArgs(e);
            if (!args.Handled)
                _mainView?.Handler?.ProcessMouseDown(args);
        }

        /// <inheritdoc />
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var args = DXMouseEventArgs.GetMouseArgs(e);
            if (!args.Handled)
                _mainView?.Handler?.ProcessMouseUp(args);
        }

        /// <inheritdoc />
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var args = DXMouseEventArgs.GetMouseArgs(e);
            if (!args.Handled)
                _mainView?.Handler?.ProcessMouseMove(args);
        }

        /// <inheritdoc />
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            var args = DXMouseEventArgs.GetMouseArgs(e);
            if (!args.Handled)
                _mainView?.Handler?.ProcessMouseWheel(args);
        }

        /// <inheritdoc />
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _mainView?.Handler?.ProcessMouseLeave(e);
        }

        /// <inheritdoc />
        protected override void OnDoubleClick(EventArgs e)
        {
            Point p = PointToClient(MousePosition);
            var args = new DXMouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0);
            base.OnDoubleClick(args);
            _mainView?.Handler?.ProcessDoubleClick(args);
        }

        /// <inheritdoc />
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            ProcessGridKey?.Invoke(this, e);
            if (!e.Handled)
                _mainView?.Handler?.ProcessKeyDown(e);
        }

        /// <inheritdoc />
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (!e.Handled)
                _mainView?.Handler?.ProcessKeyUp(e);
        }

        /// <inheritdoc />
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!e.Handled)
                _mainView?.Handler?.ProcessKeyPress(e);
        }

        /// <summary>Arrow, page and Tab keys go to the view.</summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                case Keys.Enter:
                case Keys.Escape:
                    return true;
                case Keys.Tab:
                    return _mainView != null && _mainView.UseTabKey;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        /// <summary>
        /// Selects the grid once: Mono's containers raise Enter before they record the new active
        /// control, so a parent that selects the grid from its Enter handler while the grid gets
        /// the focus would otherwise select it again without end.
        /// </summary>
        protected override void Select(bool directed, bool forward)
        {
            if (_isSelecting)
                return;
            _isSelecting = true;
            try
            {
                base.Select(directed, forward);
            }
            finally
            {
                _isSelecting = false;
            }
        }

        /// <inheritdoc />
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _mainView?.HideEditorInternal();
                _vScrollBar.Scroll -= onVScroll;
                _hScrollBar.Scroll -= onHScroll;
            }
            base.Dispose(disposing);
        }

        /// <summary>Draws the main view, or an empty window without one.</summary>
        internal void DrawMainView(GraphicsCache cache)
        {
            if (_mainView == null)
            {
                cache.FillRectangle(SystemColors.Window, ClientRectangle);
                return;
            }
            _mainView.Draw(cache, ClientRectangle);
        }

        private void onVScroll(object sender, ScrollEventArgs e)
        {
            _mainView?.OnVScroll(e.NewValue);
        }

        private void onHScroll(object sender, ScrollEventArgs e)
        {
            _mainView?.OnHScroll(e.NewValue);
        }
    }
}
