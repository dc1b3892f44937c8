using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls
{
    /// <summary>
    /// Panel whose single-line border is drawn in <see cref="BorderColor"/> instead of the
    /// system black. The border is painted inside the client area, so the display rectangle
    /// is shrunk by the border width and docked children do not cover it.
    /// </summary>
    public class BorderedPanel : Panel
    {
        private Color _borderColor = SystemColors.ControlDark;
        private BorderStyle _borderStyle = BorderStyle.None;

        public BorderedPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>Colour of the border drawn when <see cref="BorderStyle"/> is not None.</summary>
        [Category("Appearance")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                if (_borderColor == value)
                    return;
                _borderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Border kind. FixedSingle and Fixed3D both draw one line in <see cref="BorderColor"/>;
        /// the native border is never used.
        /// </summary>
        [DefaultValue(BorderStyle.None)]
        public new BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                if (_borderStyle == value)
                    return;
                _borderStyle = value;
                base.BorderStyle = BorderStyle.None;
                PerformLayout();
                Invalidate();
            }
        }

        private int BorderWidth
        {
            get { return _borderStyle == BorderStyle.None ? 0 : 1; }
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                Rectangle rect = base.DisplayRectangle;
                int border = BorderWidth;
                rect.Inflate(-border, -border);
                return rect;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderWidth == 0)
                return;
            using (Pen pen = new Pen(_borderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }
    }
}
