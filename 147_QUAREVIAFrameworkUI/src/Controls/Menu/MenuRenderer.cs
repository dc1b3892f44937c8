using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Menu
{
    /// <summary>
    /// Renderer of the framework context menus: the system's professional look, with the text of
    /// framework items moved by their <see cref="ToolStripMenuItem.TextMargin"/>.
    /// </summary>
    internal sealed class MenuRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Draws the item text inside its text margin.
        /// </summary>
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            var item = e.Item as ToolStripMenuItem;
            if (item != null && item.TextMargin != Padding.Empty)
            {
                Rectangle rectangle = e.TextRectangle;
                Padding margin = item.TextMargin;
                e.TextRectangle = new Rectangle(rectangle.X + margin.Left, rectangle.Y + margin.Top,
                    rectangle.Width, rectangle.Height);
            }
            base.OnRenderItemText(e);
        }
    }
}
