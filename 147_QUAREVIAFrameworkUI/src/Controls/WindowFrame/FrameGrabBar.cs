/*
 * Paints a size grip at the right end of the strip and resizes the owning frame by dragging. A
 * left press on a frame in the normal window state records the pointer's screen position and the
 * frame size and captures the mouse. Each move sets the frame size to the start size plus the
 * pointer offset. Release ends the drag and raises the shared position-correction hook.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.WindowFrame
{
    /// <summary>
    /// The bottom strip of a frame with the size grip that resizes the frame.
    /// </summary>
    internal sealed class FrameGrabBar : Control
    {
        private readonly WindowFrame _frame;
        private Point _dragStart;
        private Size _startSize;
        private bool _isDragging;

        internal FrameGrabBar(WindowFrame frame)
        {
            _frame = frame;
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            Cursor = Cursors.SizeNWSE;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(_frame.BackColor);
            // The grip is a square as wide as the bar is high, at its right edge.
            System.Windows.Forms.ControlPaint.DrawSizeGrip(e.Graphics, _frame.BackColor,
                new Rectangle(Width - Height, 0, Height, Height));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && _frame.WindowState == FormWindowState.Normal)
            {
                _isDragging = true;
                // Screen coordinates, because the bar itself moves as the frame grows.
                _dragStart = PointToScreen(e.Location);
                _startSize = _frame.Size;
                // Capture keeps move and up events coming once the pointer leaves the bar.
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_isDragging)
            {
                Point current = PointToScreen(e.Location);
                // Example: start 400x300, pointer from (500,500) to (520,490) gives 420x290.
                _frame.Size = new Size(_startSize.Width + current.X - _dragStart.X, _startSize.Height + current.Y - _dragStart.Y);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_isDragging)
            {
                _isDragging = false;
                Capture = false;
                WindowFrameHelper.OnCorrectPosition(_frame);
            }
        }
    }
}
