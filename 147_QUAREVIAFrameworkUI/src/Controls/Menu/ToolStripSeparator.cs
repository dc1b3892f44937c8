using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Menu
{
    public class ToolStripSeparator : System.Windows.Forms.ToolStripSeparator { }
}
