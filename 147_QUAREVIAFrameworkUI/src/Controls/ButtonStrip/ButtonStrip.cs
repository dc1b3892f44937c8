using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ButtonStrip
{
    public class ButtonStrip : Control { }
}
