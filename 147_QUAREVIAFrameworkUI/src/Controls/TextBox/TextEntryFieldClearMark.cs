using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.TextBox
{
    /// <summary>
    /// A <see cref="TextEntryField"/> with a clear mark (a small cross) at its right end while it
    /// holds text; clicking the mark clears the text.
    /// </summary>
    public class TextEntryFieldClearMark : TextEntryField
    {
        private const int MARK_WIDTH = 16;

        private readonly Control _mark;
        private bool _isMouseOverMark;

        /// <summary>
        /// Creates the text box.
        /// </summary>
        public TextEntryFieldClearMark()
        {
            HighlightColor = SystemColors.Highlight;
            HighlightTextColor = SystemColors.HighlightText;

            _mark = new Label { Visible = false, Cursor = Cursors.Arrow, BackColor = Color.Transparent };
            _mark.Paint += onMarkPaint;
            _mark.MouseEnter += (sender, e) => { _isMouseOverMark = true; _mark.Invalidate(); };
            _mark.MouseLeave += (sender, e) => { _isMouseOverMark = false; _mark.Invalidate(); };
            _mark.MouseClick += onMarkClick;
            Controls.Add(_mark);
        }

        /// <summary>Gets or sets the background of the clear mark while the mouse is over it.</summary>
        public Color HighlightColor { get; set; }

        /// <summary>Gets or sets the colour of the cross while the mouse is over the mark.</summary>
        public Color HighlightTextColor { get; set; }

        /// <inheritdoc/>
        protected override Rectangle HintBounds
        {
            get { return new Rectangle(1, 0, Math.Max(0, ClientSize.Width - MARK_WIDTH - 2), ClientSize.Height); }
        }

        /// <inheritdoc/>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            updateMark();
        }

        /// <inheritdoc/>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            updateMark();
        }

        private void updateMark()
        {
            if (_mark == null)
            {
                return;
            }
            _mark.Bounds = new Rectangle(ClientSize.Width - MARK_WIDTH, 0, MARK_WIDTH, ClientSize.Height);
            _mark.Visible = TextLength > 0 && !ReadOnly && Enabled;
        }

        private void onMarkPaint(object sender, PaintEventArgs e)
        {
            Rectangle bounds = _mark.ClientRectangle;
            if (_isMouseOverMark)
            {
                using (var brush = new SolidBrush(HighlightColor))
                {
                    e.Graphics.FillRectangle(brush, bounds);
                }
            }

            const int size = 6;
            int left = bounds.X + (bounds.Width - size) / 2;
            int top = bounds.Y + (bounds.Height - size) / 2;
            using (var pen = new Pen(_isMouseOverMark ? HighlightTextColor : ForeColor, 1.5f))
            {
                e.Graphics.DrawLine(pen, left, top, left + size, top + size);
                e.Graphics.DrawLine(pen, left, top + size, left + size, top);
            }
        }

        private void onMarkClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Clear();
                Focus();
            }
        }
    }
}
