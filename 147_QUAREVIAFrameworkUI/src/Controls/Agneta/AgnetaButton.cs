using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Agneta
{
    /// <summary>
    /// The small expand/collapse-all button above a vertical grid. Its glyph shows the
    /// <see cref="AgnetaState"/>: a minus when every group is expanded, a plus when every group is
    /// collapsed, and both for a mix.
    /// </summary>
    public class AgnetaButton : Button.Button
    {
        private AgnetaState _agnetaState = AgnetaState.SemiSelected;

        /// <summary>
        /// Gets or sets the state the glyph shows.
        /// </summary>
        public AgnetaState AgnetaState
        {
            get { return _agnetaState; }
            set
            {
                if (_agnetaState != value)
                {
                    _agnetaState = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Paints the face and then the glyph of the state.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            Rectangle client = ClientRectangle;
            int size = System.Math.Min(9, System.Math.Min(client.Width, client.Height) - 4);
            if (size < 5)
            {
                return;
            }

            int left = client.X + (client.Width - size) / 2;
            int top = client.Y + (client.Height - size) / 2;
            Color color = Enabled ? (NormalTextColor.IsEmpty ? ForeColor : NormalTextColor) : InactiveTextColor;
            using (var pen = new Pen(color))
            {
                int middle = top + size / 2;
                switch (_agnetaState)
                {
                    case AgnetaState.Selected:
                        pevent.Graphics.DrawLine(pen, left, middle, left + size - 1, middle);
                        break;
                    case AgnetaState.Deselected:
                        pevent.Graphics.DrawLine(pen, left, middle, left + size - 1, middle);
                        pevent.Graphics.DrawLine(pen, left + size / 2, top, left + size / 2, top + size - 1);
                        break;
                    default:
                        // A small plus over a small minus.
                        int quarter = size / 4;
                        pevent.Graphics.DrawLine(pen, left, top + quarter, left + size / 2, top + quarter);
                        pevent.Graphics.DrawLine(pen, left + size / 4, top, left + size / 4, top + size / 2);
                        pevent.Graphics.DrawLine(pen, left + size / 2, top + size - 1 - quarter, left + size - 1, top + size - 1 - quarter);
                        break;
                }
            }
        }
    }
}
