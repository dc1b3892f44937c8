using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Separator
{
    /// <summary>
    /// A one-pixel line separating parts of a dialog. The line runs along the control
    /// (horizontal by default, vertical with <see cref="Orientation"/> = Vertical), is drawn in
    /// <see cref="Control.ForeColor"/> over <see cref="Control.BackColor"/>, and is centred
    /// across the control's thickness. A 1-pixel-thick separator is all line: it shows its back
    /// colour when one was set explicitly (dialogs set it to the line colour), else its fore colour.
    /// </summary>
    public class Separator : Control
    {
        private static readonly Color DefaultLineColor = Color.FromArgb(160, 160, 160);

        private Orientation _orientation = Orientation.Horizontal;
        private bool _backColorSet;

        public Separator()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            ForeColor = DefaultLineColor;
        }

        [DefaultValue(Orientation.Horizontal)]
        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                if (_orientation == value)
                    return;
                _orientation = value;
                Invalidate();
            }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                _backColorSet = !value.IsEmpty;
                base.BackColor = value;
            }
        }

        protected override Size DefaultSize
        {
            get { return new Size(100, 1); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int thickness = _orientation == Orientation.Horizontal ? ClientSize.Height : ClientSize.Width;
            if (thickness <= 1)
            {
                using (SolidBrush line = new SolidBrush(_backColorSet ? BackColor : ForeColor))
                    e.Graphics.FillRectangle(line, ClientRectangle);
                return;
            }

            using (SolidBrush back = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(back, ClientRectangle);

            using (Pen pen = new Pen(ForeColor))
            {
                if (_orientation == Orientation.Horizontal)
                {
                    int y = ClientSize.Height / 2;
                    e.Graphics.DrawLine(pen, 0, y, ClientSize.Width, y);
                }
                else
                {
                    int x = ClientSize.Width / 2;
                    e.Graphics.DrawLine(pen, x, 0, x, ClientSize.Height);
                }
            }
        }
    }
}
