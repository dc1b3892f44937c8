using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems
{
    public class TextToolTipItem : ToolTipItemBase { }
}
