using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Menu
{
    public abstract class CommandMenuBase<T1, T2> : ContextMenuStrip { }
}
