using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.TextBox
{
    public class RichTextBox : System.Windows.Forms.RichTextBox { }
}
