using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ToolTip
{
    public class SimpleToolTip : IDisposable { public void Dispose() { } }
}
