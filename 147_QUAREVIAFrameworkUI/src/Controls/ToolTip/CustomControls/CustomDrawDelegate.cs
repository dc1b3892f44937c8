using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ToolTip.CustomControls
{
    /// <summary>
    /// Draws the content of a custom-drawn tooltip cell into <paramref name="bounds"/>.
    /// </summary>
    public delegate void CustomDrawDelegate(Graphics graphics, Rectangle bounds, HorizontalAlignment alignment);
}
