using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ListBox
{
    public class CheckedListBox : System.Windows.Forms.CheckedListBox { }
}
