using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.DataSource
{
    public class CustomDragCellImageEventArgs : EventArgs { }
}
