using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems
{
    /// <summary>
    /// A gap between tooltip items, optionally with a horizontal line.
    /// </summary>
    public class SeparatorToolTipItem : ToolTipItemBase
    {
        private const int DEFAULT_HEIGHT = 7;

        private bool _showLine;
        private Color _lineColor = Color.FromArgb(160, 160, 160);
        private int _lineOffset = DEFAULT_HEIGHT / 2;

        /// <summary>
        /// Creates a separator, with a line when <paramref name="showLine"/>.
        /// </summary>
        public SeparatorToolTipItem(bool showLine)
        {
            _showLine = showLine;
            Size = new Size(1, DEFAULT_HEIGHT);
        }

        /// <summary>Gets or sets whether the line is drawn.</summary>
        public bool ShowLine
        {
            get { return _showLine; }
            set { _showLine = value; Invalidate(); }
        }

        /// <summary>Gets or sets the colour of the line.</summary>
        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; Invalidate(); }
        }

        /// <summary>Gets or sets the distance of the line from the top of the separator.</summary>
        public int LineOffset
        {
            get { return _lineOffset; }
            set { _lineOffset = value; Invalidate(); }
        }

        /// <summary>
        /// Draws the line across the whole width of the separator.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!_showLine)
            {
                return;
            }

            using (var pen = new Pen(_lineColor, 1))
            {
                int y = System.Math.Min(_lineOffset, System.Math.Max(0, Height - 1));
                e.Graphics.DrawLine(pen, 0, y, Width, y);
            }
        }
    }
}
