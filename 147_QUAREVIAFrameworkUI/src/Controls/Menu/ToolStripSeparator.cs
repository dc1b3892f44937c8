namespace QUAREVIA.Framework.UI.Controls.Menu
{
    /// <summary>
    /// A separator line of the framework menus.
    /// </summary>
    public class ToolStripSeparator : System.Windows.Forms.ToolStripSeparator
    {
    }
}
