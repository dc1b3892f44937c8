// Stands in for the DevExpress grid: the base of the views a grid shows.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// A view of a grid: it lays out, paints and handles the rows of the grid's data source.
    /// Its layout (view info), painter and handler are made by the kind the grid has registered
    /// under <see cref="ViewName"/>, so that a derived view with its own name gets its own parts.
    /// </summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl _gridControl;
        private BaseViewInfo _viewInfo;
        private BaseViewPainter _painter;
        private BaseViewHandler _handler;
        private BorderStyles _borderStyle = BorderStyles.Default;
        private int _updateCount;
        private int _initCount;

        /// <summary>Raised when a key goes down in the view.</summary>
        public event KeyEventHandler KeyDown;

        /// <summary>Raised when a key goes up in the view.</summary>
        public event KeyEventHandler KeyUp;

        /// <summary>Raised when a character is typed in the view.</summary>
        public event KeyPressEventHandler KeyPress;

        /// <summary>Raised when a mouse button goes down over the view; the data is a <see cref="DXMouseEventArgs"/> a handler can mark handled.</summary>
        public event MouseEventHandler MouseDown;

        /// <summary>Raised when a mouse button goes up over the view.</summary>
        public event MouseEventHandler MouseUp;

        /// <summary>Raised when the mouse moves over the view.</summary>
        public event MouseEventHandler MouseMove;

        /// <summary>Raised when the mouse wheel turns over the view.</summary>
        public event MouseEventHandler MouseWheel;

        /// <summary>Raised when the view is double-clicked; the data is a <see cref="DXMouseEventArgs"/> a handler can mark handled.</summary>
        public event EventHandler DoubleClick;

        /// <summary>Raised when columns, widths or sorting change.</summary>
        public event EventHandler Layout;

        /// <summary>Raised when a restored layout was saved under another layout version.</summary>
        public event LayoutUpgadeEventHandler LayoutUpgrade;

        /// <summary>The name of the view kind; the grid makes the view's parts from the kind registered under it.</summary>
        protected virtual string ViewName => "BaseView";

        /// <summary>The grid of the view.</summary>
        public GridControl GridControl
        {
            get => _gridControl;
            set
            {
                if (_gridControl == value)
                    return;
                HideEditorInternal();
                _gridControl = value;
                if (_gridControl != null && !_gridControl.ViewCollection.Contains(this))
                    _gridControl.ViewCollection.Add(this);
                ResetParts();
            }
        }

        /// <summary>The view's name.</summary>
        public string Name { get; set; }

        /// <summary>The border drawn around the view.</summary>
        public BorderStyles BorderStyle
        {
            get => _borderStyle;
            set { _borderStyle = value; LayoutChanged(); }
        }

        /// <summary>The painter made for the view.</summary>
        public BaseViewPainter Painter
        {
            get
            {
                if (_painter == null)
                    _painter = Registrator.CreatePainter(this);
                return _painter;
            }
        }

        /// <summary>The handler made for the view, or null while it has no grid.</summary>
        internal BaseViewHandler Handler
        {
            get
            {
                if (_handler == null && _gridControl != null)
                    _handler = Registrator.CreateHandler(this);
                return _handler;
            }
        }

        /// <summary>The registered kind of the view: the one of its name, else the standard one of its type.</summary>
        internal BaseInfoRegistrator Registrator
        {
            get
            {
                BaseInfoRegistrator registrator = _gridControl?.GetRegistrator(ViewName);
                return registrator ?? CreateDefaultRegistrator();
            }
        }

        /// <summary>Whether layout and painting are held back.</summary>
        internal bool IsLockUpdate => _updateCount > 0 || _initCount > 0 || (_gridControl != null && _gridControl.IsLockUpdate);

        /// <summary>Whether Tab moves between cells.</summary>
        internal virtual bool UseTabKey => false;

        /// <summary>The view's layout, made by the view's kind and laid out for the grid's client area.</summary>
        public BaseViewInfo GetViewInfo()
        {
            BaseViewInfo viewInfo = ViewInfoCore;
            if (!viewInfo.IsReady && _gridControl != null)
            {
                using (var bitmap = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(bitmap))
                    viewInfo.Calc(g, _gridControl.ClientRectangle);
            }
            return viewInfo;
        }

        /// <summary>Lays the view out for the grid's client area if its layout is not up to date; true when the layout is ready.</summary>
        protected bool CheckViewInfo()
        {
            return GetViewInfo().IsReady;
        }

        /// <summary>The view's layout as it is, laid out or not.</summary>
        internal BaseViewInfo ViewInfoCore
        {
            get
            {
                if (_viewInfo == null)
                    _viewInfo = Registrator.CreateViewInfo(this);
                return _viewInfo;
            }
        }

        /// <summary>Stops layout and repainting until <see cref="EndUpdate"/>.</summary>
        public virtual void BeginUpdate()
        {
            _updateCount++;
        }

        /// <summary>Ends a <see cref="BeginUpdate"/>; the last one lays the view out again.</summary>
        public virtual void EndUpdate()
        {
            if (_updateCount > 0 && --_updateCount == 0)
                LayoutChanged();
        }

        /// <summary>Starts initialization by a designer.</summary>
        public void BeginInit()
        {
            _initCount++;
        }

        /// <summary>Ends initialization by a designer and lays the view out.</summary>
        public void EndInit()
        {
            if (_initCount > 0 && --_initCount == 0)
                LayoutChanged();
        }

        /// <summary>Moves the focus to the view's grid.</summary>
        public bool Focus()
        {
            return _gridControl != null && _gridControl.Focus();
        }

        /// <summary>Repaints the view.</summary>
        public virtual void Invalidate()
        {
            if (_gridControl != null && _gridControl.MainView == this)
                _gridControl.Invalidate();
        }

        /// <summary>Repaints a rectangle of the view.</summary>
        public void InvalidateRect(Rectangle r)
        {
            if (_gridControl != null && _gridControl.MainView == this && !r.IsEmpty)
                _gridControl.Invalidate(r);
        }

        /// <summary>Lays the view out again and repaints it.</summary>
        public virtual void LayoutChanged()
        {
            if (IsLockUpdate)
                return;
            ResetViewInfoCore();
            Invalidate();
        }

        /// <summary>Reloads the rows and repaints the view.</summary>
        public virtual void Refresh()
        {
            LayoutChanged();
            _gridControl?.Update();
        }

        /// <summary>Saves the layout (columns, widths, order, sorting) to a stream.</summary>
        public virtual void SaveLayoutToStream(Stream stream)
        {
            SaveLayoutCore(stream);
        }

        /// <summary>Restores what <see cref="SaveLayoutToStream"/> saved; a layout of another version raises <see cref="LayoutUpgrade"/>.</summary>
        public virtual void RestoreLayoutFromStream(Stream stream)
        {
            RestoreLayoutCore(stream);
        }

        /// <summary>Whether a handle is the handle of a shown row.</summary>
        public abstract bool IsValidRowHandle(int rowHandle);

        /// <summary>The handle of the row shown after a row, or <see cref="XtraGrid.GridControl.InvalidRowHandle"/>.</summary>
        public abstract int GetNextVisibleRow(int rowHandle);

        /// <summary>The standard kind of the view's type, used when the grid has no kind of the view's name.</summary>
        internal abstract BaseInfoRegistrator CreateDefaultRegistrator();

        /// <summary>Writes the view's layout to a stream.</summary>
        internal abstract void SaveLayoutCore(Stream stream);

        /// <summary>Reads the view's layout from a stream.</summary>
        internal abstract void RestoreLayoutCore(Stream stream);

        /// <summary>Hands the rows to the view.</summary>
        internal abstract void SetDataSource(object dataSource);

        /// <summary>Scrolls to a position of the vertical scroll bar.</summary>
        internal virtual void OnVScroll(int value)
        {
        }

        /// <summary>Scrolls to a position of the horizontal scroll bar.</summary>
        internal virtual void OnHScroll(int value)
        {
        }

        /// <summary>Closes the in-place editor without keeping its value.</summary>
        internal virtual void HideEditorInternal()
        {
        }

        /// <summary>Handles a key down of the in-place editor.</summary>
        internal virtual void OnEditorKeyDown(KeyEventArgs e)
        {
        }

        /// <summary>Handles a key press of the in-place editor.</summary>
        internal virtual void OnEditorKeyPress(KeyPressEventArgs e)
        {
        }

        /// <summary>Drops the layout so that the next paint lays the view out again.</summary>
        internal void ResetViewInfoCore()
        {
            if (_viewInfo != null)
                _viewInfo.IsReady = false;
        }

        /// <summary>Drops the layout, painter and handler so that the grid's kinds make them again.</summary>
        internal void ResetParts()
        {
            _viewInfo = null;
            _painter = null;
            _handler = null;
            LayoutChanged();
        }

        /// <summary>Lays the view out for its bounds if needed and paints it.</summary>
        internal void Draw(GraphicsCache cache, Rectangle bounds)
        {
            BaseViewInfo viewInfo = ViewInfoCore;
            if (!viewInfo.IsReady || viewInfo.Bounds != bounds)
                viewInfo.Calc(cache.Graphics, bounds);
            Painter.Draw(CreateDrawArgs(cache, viewInfo));
        }

        /// <summary>The paint data of the view's kind.</summary>
        internal abstract Drawing.ViewDrawArgs CreateDrawArgs(GraphicsCache cache, BaseViewInfo viewInfo);

        /// <summary>Raises <see cref="KeyDown"/>.</summary>
        internal void RaiseKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }

        /// <summary>Raises <see cref="KeyUp"/>.</summary>
        internal void RaiseKeyUp(KeyEventArgs e) { KeyUp?.Invoke(this, e); }

        /// <summary>Raises <see cref="KeyPress"/>.</summary>
        internal void RaiseKeyPress(KeyPressEventArgs e) { KeyPress?.Invoke(this, e); }

        /// <summary>Raises <see cref="MouseDown"/>.</summary>
        internal void RaiseMouseDown(DXMouseEventArgs e) { MouseDown?.Invoke(this, e); }

        /// <summary>Raises <see cref="MouseUp"/>.</summary>
        internal void RaiseMouseUp(DXMouseEventArgs e) { MouseUp?.Invoke(this, e); }

        /// <summary>Raises <see cref="MouseMove"/>.</summary>
        internal void RaiseMouseMove(DXMouseEventArgs e) { MouseMove?.Invoke(this, e); }

        /// <summary>Raises <see cref="MouseWheel"/>.</summary>
        internal void RaiseMouseWheel(DXMouseEventArgs e) { MouseWheel?.Invoke(this, e); }

        /// <summary>Raises <see cref="DoubleClick"/>.</summary>
        internal void RaiseDoubleClick(DXMouseEventArgs e) { DoubleClick?.Invoke(this, e); }

        /// <summary>Tells the view the mouse left the grid.</summary>
        internal virtual void RaiseMouseLeaveCore()
        {
        }

        /// <summary>Raises <see cref="Layout"/>.</summary>
        internal void RaiseLayout() { Layout?.Invoke(this, EventArgs.Empty); }

        /// <summary>Raises <see cref="LayoutUpgrade"/>.</summary>
        internal void RaiseLayoutUpgrade(LayoutUpgadeEventArgs e) { LayoutUpgrade?.Invoke(this, e); }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                HideEditorInternal();
                if (_gridControl != null && _gridControl.MainView == this)
                    _gridControl.MainView = null;
                _gridControl?.ViewCollection.Remove(this);
            }
            base.Dispose(disposing);
        }
    }
}
