using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.OverlayWindow
{
    /// <summary>
    /// A small captionless window laid over another window at an anchor point (e.g. the symbol
    /// entry box). Enter (and Tab, with <see cref="CommitOnTab"/>) closes it with OK, Escape with
    /// Cancel, and losing the activation closes it with Cancel when asked for. It remembers the
    /// window that was active before it, so that this window can be activated again afterwards.
    /// </summary>
    public class OverlayWindow : Form
    {
        private readonly int _cornerRadius;
        private readonly bool _closeOnDeactivate;
        private Point _anchorPoint;
        private bool _isClosing;

        /// <summary>
        /// Creates the window.
        /// </summary>
        /// <param name="cornerRadius">Radius of the rounded corners (0 for square corners).</param>
        /// <param name="closeOnDeactivate">Whether the window closes (with Cancel) when it loses the activation.</param>
        /// <param name="topMost">Whether the window stays above all others.</param>
        public OverlayWindow(int cornerRadius, bool closeOnDeactivate, bool topMost)
        {
            _cornerRadius = Math.Max(0, cornerRadius);
            _closeOnDeactivate = closeOnDeactivate;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
            TopMost = topMost;
        }

        /// <summary>
        /// Gets or sets the point the window is placed at (screen coordinates); setting it lets
        /// the window place itself again.
        /// </summary>
        public Point AnchorPoint
        {
            get { return _anchorPoint; }
            set
            {
                _anchorPoint = value;
                if (Visible)
                {
                    Reposition();
                }
            }
        }

        /// <summary>Gets or sets whether Tab closes the window with OK.</summary>
        public bool CommitOnTab { get; set; }

        /// <summary>
        /// Gets or sets the handle of the window that was active before this one (zero for none).
        /// </summary>
        public IntPtr ActivatedHandle { get; set; }

        /// <summary>
        /// Closes the window as the key <paramref name="key"/> would: OK for Enter (and for Tab with
        /// <see cref="CommitOnTab"/>), Cancel otherwise.
        /// </summary>
        public void CloseOverlayWindow(Keys key)
        {
            if (_isClosing || IsDisposed)
            {
                return;
            }

            _isClosing = true;
            DialogResult = key == Keys.Enter || (key == Keys.Tab && CommitOnTab)
                ? System.Windows.Forms.DialogResult.OK
                : System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Places the window for its <see cref="AnchorPoint"/>; derived windows lay themselves out here.
        /// </summary>
        protected virtual void Reposition()
        {
            Location = _anchorPoint;
        }

        /// <summary>
        /// Remembers the active window before showing.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Form active = Form.ActiveForm;
            if (active != null && active != this)
            {
                ActivatedHandle = active.Handle;
            }
            base.OnLoad(e);
            Reposition();
        }

        /// <summary>
        /// Enter, Escape and Tab close the window.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                case Keys.Escape:
                    e.Handled = true;
                    CloseOverlayWindow(e.KeyCode);
                    return;
                case Keys.Tab:
                    if (CommitOnTab)
                    {
                        e.Handled = true;
                        CloseOverlayWindow(Keys.Tab);
                        return;
                    }
                    break;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Tab reaches <see cref="OnKeyDown"/> instead of moving the focus when it commits.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Tab && CommitOnTab)
            {
                CloseOverlayWindow(Keys.Tab);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Closes the window with Cancel when it loses the activation, if asked for.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (_closeOnDeactivate && Visible)
            {
                CloseOverlayWindow(Keys.Escape);
            }
        }

        /// <summary>
        /// Keeps the rounded shape when the size changes.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_cornerRadius <= 0 || Width <= 0 || Height <= 0)
            {
                return;
            }

            using (var path = new GraphicsPath())
            {
                int diameter = Math.Min(_cornerRadius * 2, Math.Min(Width, Height));
                path.AddArc(0, 0, diameter, diameter, 180, 90);
                path.AddArc(Width - diameter, 0, diameter, diameter, 270, 90);
                path.AddArc(Width - diameter, Height - diameter, diameter, diameter, 0, 90);
                path.AddArc(0, Height - diameter, diameter, diameter, 90, 90);
                path.CloseFigure();
                Region oldRegion = Region;
                Region = new Region(path);
                if (oldRegion != null)
                {
                    oldRegion.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws a thin frame.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(Color.FromArgb(128, 128, 128)))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }
    }
}
