using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ToolTipController
{
    public class ToolTipPopupEventArgs : EventArgs { }
}
