using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ToolTip
{
    /// <summary>
    /// A tooltip made of tooltip items shown in a small window near the cursor.
    /// A <see cref="ToolTipController"/> decides when it appears and fills its items.
    /// </summary>
    public class SimpleToolTip : Component
    {
        private readonly ToolTipItemsCollection _toolTipItems = new ToolTipItemsCollection();
        private ToolTipWindow _window;
        private Padding _padding = new Padding(4, 2, 4, 2);

        /// <summary>
        /// Creates a tooltip.
        /// </summary>
        public SimpleToolTip()
        {
            _toolTipItems.Changed += onItemsChanged;
        }

        /// <summary>
        /// Creates a tooltip that <paramref name="container"/> disposes.
        /// </summary>
        public SimpleToolTip(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>Gets or sets the space between the frame and the items.</summary>
        public Padding Padding
        {
            get { return _padding; }
            set
            {
                _padding = value;
                onItemsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Gets the items the tooltip shows.</summary>
        public ToolTipItemsCollection ToolTipItems
        {
            get { return _toolTipItems; }
        }

        /// <summary>Gets whether the tooltip window is on screen.</summary>
        internal bool IsShown
        {
            get { return _window != null && !_window.IsDisposed && _window.Visible; }
        }

        /// <summary>
        /// Shows the tooltip with its top left corner at <paramref name="screenLocation"/>, kept
        /// inside the working area of the screen.
        /// </summary>
        internal void Show(Point screenLocation)
        {
            if (_window == null || _window.IsDisposed)
            {
                _window = new ToolTipWindow();
            }
            _window.SetItems(_toolTipItems, _padding);

            Rectangle area = System.Windows.Forms.Screen.FromPoint(screenLocation).WorkingArea;
            int x = Math.Max(area.Left, Math.Min(screenLocation.X, area.Right - _window.Width));
            int y = screenLocation.Y + _window.Height > area.Bottom ? screenLocation.Y - _window.Height - 24 : screenLocation.Y;
            _window.Location = new Point(x, Math.Max(area.Top, y));
            if (!_window.Visible)
            {
                _window.Show();
            }
            _window.Invalidate(true);
        }

        /// <summary>
        /// Hides the tooltip window.
        /// </summary>
        internal void Hide()
        {
            if (_window != null && !_window.IsDisposed)
            {
                _window.Hide();
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _toolTipItems.Changed -= onItemsChanged;
                if (_window != null)
                {
                    // The items belong to their owners, who dispose them; the window lets go of them first.
                    _window.Controls[0].Controls.Clear();
                    _window.Dispose();
                    _window = null;
                }
            }
            base.Dispose(disposing);
        }

        private void onItemsChanged(object sender, EventArgs e)
        {
            if (IsShown)
            {
                _window.SetItems(_toolTipItems, _padding);
            }
        }
    }
}
