using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Splitter
{
    public class SplitContainer : System.Windows.Forms.SplitContainer { }
}
