using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ToolTip.CustomControls
{
    public class CustomControlToolTipItem : QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems.ToolTipItemBase { }
}
