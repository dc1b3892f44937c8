using System.ComponentModel;

namespace QUAREVIA.Framework.UI.Controls.Menu
{
    /// <summary>
    /// A context menu in the framework look.
    /// </summary>
    public class ContextMenuStrip : System.Windows.Forms.ContextMenuStrip
    {
        /// <summary>
        /// Creates a menu.
        /// </summary>
        public ContextMenuStrip()
        {
            Renderer = new MenuRenderer();
        }

        /// <summary>
        /// Creates a menu that <paramref name="container"/> disposes.
        /// </summary>
        public ContextMenuStrip(IContainer container)
            : base(container)
        {
            Renderer = new MenuRenderer();
        }
    }
}
