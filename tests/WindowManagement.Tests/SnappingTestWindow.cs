using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.WindowManagement.Snapping;

namespace WindowManagement.Tests
{
    /// <summary>
    /// A window that snaps on its outer sides and reports the user's drags itself, as the system
    /// does through the window's messages: the start, each proposed bounds (which the snapping may
    /// change before the window takes them) and the end.
    /// </summary>
    public sealed class SnappingTestWindow : Form, ISnappingWindow, IResizableWindow
    {
        public SnappingTestWindow(Rectangle bounds)
        {
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            Bounds = bounds;
        }

        public event EventHandler BeginMovingOrResizing;

        public event EventHandler EndMovingOrResizing;

        public event EventHandler<SuggestedBoundsEventArgs> Moving;

        public event EventHandler<ResizingEventArgs> Resizing;

        public SnappingArea[] SnappingAreas { get; set; } = { new SnappingArea(SnappingMode.OuterSnapping) };

        /// <summary>
        /// The user drags the window by its caption to <paramref name="location"/>.
        /// </summary>
        public void DragTo(Point location)
        {
            BeginMovingOrResizing?.Invoke(this, EventArgs.Empty);
            var args = new SuggestedBoundsEventArgs(new Rectangle(location, Size));
            Moving?.Invoke(this, args);
            Bounds = args.Bounds;
            EndMovingOrResizing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The user drags the window's <paramref name="edges"/> until it has <paramref name="bounds"/>.
        /// </summary>
        public void ResizeTo(WindowEdges edges, Rectangle bounds)
        {
            BeginMovingOrResizing?.Invoke(this, EventArgs.Empty);
            var args = new ResizingEventArgs(edges, bounds);
            Resizing?.Invoke(this, args);
            Bounds = args.Bounds;
            EndMovingOrResizing?.Invoke(this, EventArgs.Empty);
        }
    }
}
