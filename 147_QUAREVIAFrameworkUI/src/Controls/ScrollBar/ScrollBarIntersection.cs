using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ScrollBar
{
    /// <summary>
    /// The square filling the corner where a horizontal and a vertical scroll bar meet; it only
    /// paints its back colour and takes no input.
    /// </summary>
    public class ScrollBarIntersection : Control
    {
        public ScrollBarIntersection()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
        }
    }
}
