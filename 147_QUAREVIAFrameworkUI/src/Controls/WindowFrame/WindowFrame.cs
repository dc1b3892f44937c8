using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Theming;

namespace QUAREVIA.Framework.UI.Controls.WindowFrame
{
    /// <summary>
    /// A window with the client's own chrome: a <see cref="FrameCaption"/> at the top, the view
    /// panel (<see cref="PanelView"/>) that holds the window's content, an optional grab bar at
    /// the bottom for resizing, and a thin border. Derived windows put their controls into
    /// <c>_panelView</c> and size the window through <see cref="ViewClientSize"/>.
    /// </summary>
    public class WindowFrame : Form
    {
        private const int BORDER_WIDTH = 1;
        private const int GRAB_BAR_HEIGHT = 12;
        private const int DEFAULT_MINIMUM_WIDTH = 120;

        private static Icon _brandingIcon;

        /// <summary>
        /// The panel that holds the window's content.
        /// </summary>
        protected Panel _panelView;

        private readonly FrameGrabBar _grabBar;
        private FrameCaption _caption;

        /// <summary>
        /// Creates an empty frame.
        /// </summary>
        public WindowFrame()
        {
            SuspendLayout();
            FormBorderStyle = FormBorderStyle.None;
            BackColor = DefaultColors.BACKGROUND_FLAT_COLOR;
            Padding = new Padding(BORDER_WIDTH);
            if (_brandingIcon != null)
            {
                Icon = _brandingIcon;
            }

            _panelView = new Panel { Dock = DockStyle.Fill, Name = "_panelView" };
            _grabBar = new FrameGrabBar(this) { Dock = DockStyle.Bottom, Height = GRAB_BAR_HEIGHT };
            Controls.Add(_panelView);
            Controls.Add(_grabBar);

            var caption = new FrameCaption { Frame = this };
            setCaption(caption);
            ResumeLayout(false);
        }

        #region Static members

        /// <summary>
        /// Gets or sets the icon of every frame created afterwards and of captions without an icon
        /// of their own (the icon of the brand).
        /// </summary>
        public static Icon BrandingIcon
        {
            get { return _brandingIcon; }
            set { _brandingIcon = value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the caption bar.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FrameCaption Caption
        {
            get { return _caption; }
            set { setCaption(value); }
        }

        /// <summary>
        /// Gets the panel that holds the window's content.
        /// </summary>
        [Browsable(false)]
        public Panel PanelView
        {
            get { return _panelView; }
        }

        /// <summary>
        /// Gets or sets the size of the view panel; setting it sizes the window around it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size ViewClientSize
        {
            get { return _panelView.Size; }
            set
            {
                int chromeHeight = CaptionHeight + (GrapBarVisible ? GRAB_BAR_HEIGHT : 0) + Padding.Vertical;
                ClientSize = new Size(value.Width + Padding.Horizontal, value.Height + chromeHeight);
            }
        }

        /// <summary>
        /// Gets the height of the caption bar.
        /// </summary>
        [Browsable(false)]
        public int CaptionHeight
        {
            get { return _caption != null && _caption.Visible ? _caption.Height : 0; }
        }

        /// <summary>
        /// Gets the height of the border above the caption bar.
        /// </summary>
        [Browsable(false)]
        public int TopBorderHeight
        {
            get { return (Height - ClientSize.Height) - (Width - ClientSize.Width) / 2 + Padding.Top; }
        }

        /// <summary>
        /// Gets or sets whether the grab bar for resizing is shown at the bottom.
        /// </summary>
        public bool GrapBarVisible
        {
            get { return _grabBar.Visible; }
            set
            {
                Size view = _panelView.Size;
                _grabBar.Visible = value;
                ViewClientSize = view;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Closes the frame.
        /// </summary>
        public void CloseFrame()
        {
            Close();
        }

        /// <summary>
        /// Returns the smallest size the frame may take.
        /// </summary>
        protected virtual Size CalculateFrameMinimumSize()
        {
            return new Size(DEFAULT_MINIMUM_WIDTH, CaptionHeight + Padding.Vertical + (GrapBarVisible ? GRAB_BAR_HEIGHT : 0));
        }

        /// <summary>
        /// Places the caption bar; called when the frame's size or style changes.
        /// </summary>
        protected virtual void UpdateCaptionPosition()
        {
            if (_caption != null)
            {
                _caption.Dock = DockStyle.Top;
                // Docking goes from the back of the z-order to the front: the caption stays behind
                // the view so it takes the top before the view fills the rest.
                _caption.SendToBack();
                _panelView.BringToFront();
                _caption.Invalidate();
            }
        }

        /// <summary>
        /// Called when the frame becomes the active window of the application.
        /// </summary>
        protected virtual void OnActivateApp()
        {
        }

        /// <summary>
        /// Called when the frame stops being the active window of the application.
        /// </summary>
        protected virtual void OnDeactivateApp()
        {
        }

        /// <summary>
        /// Called when the caption bar is double-clicked.
        /// </summary>
        protected virtual void OnCaptionDoubleClick(EventArgs e)
        {
        }

        /// <summary>
        /// Passes a double-click of the caption bar to <see cref="OnCaptionDoubleClick"/>.
        /// </summary>
        internal void RaiseCaptionDoubleClick(EventArgs e)
        {
            OnCaptionDoubleClick(e);
        }

        #endregion

        #region Overrides

        /// <inheritdoc/>
        protected override void OnLoad(EventArgs e)
        {
            MinimumSize = CalculateFrameMinimumSize();
            UpdateCaptionPosition();
            base.OnLoad(e);
        }

        /// <summary>
        /// Lets positioning services correct the place of the newly shown frame.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            WindowFrameHelper.OnCorrectPosition(this);
        }

        /// <inheritdoc/>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            WindowFrameHelper.OnCorrectPosition(this);
        }

        /// <inheritdoc/>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateCaptionPosition();
            Invalidate();
        }

        /// <inheritdoc/>
        protected override void OnStyleChanged(EventArgs e)
        {
            base.OnStyleChanged(e);
            UpdateCaptionPosition();
        }

        /// <inheritdoc/>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_caption != null)
            {
                _caption.Invalidate();
            }
        }

        /// <inheritdoc/>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (_caption != null)
            {
                _caption.Invalidate();
            }
            OnActivateApp();
        }

        /// <inheritdoc/>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (_caption != null)
            {
                _caption.Invalidate();
            }
            OnDeactivateApp();
        }

        /// <summary>
        /// The frame draws its own caption, border and grab bar: the window keeps no non-client
        /// area, whatever border style a derived window sets.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_NCCALCSIZE = 0x83;
            if (m.Msg == WM_NCCALCSIZE && m.WParam != IntPtr.Zero)
            {
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Draws the thin border around the frame.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(Color.FromArgb(112, 112, 112)))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }

        #endregion

        private void setCaption(FrameCaption caption)
        {
            SuspendLayout();
            if (_caption != null)
            {
                Controls.Remove(_caption);
            }

            _caption = caption;
            if (_caption != null)
            {
                if (_caption.Frame == null)
                {
                    _caption.Frame = this;
                }
                _caption.Dock = DockStyle.Top;
                Controls.Add(_caption);
                // The caption is docked last so that it takes the top before the view fills the rest.
                _caption.SendToBack();
                _panelView.BringToFront();
            }
            ResumeLayout(true);
        }
    }
}
