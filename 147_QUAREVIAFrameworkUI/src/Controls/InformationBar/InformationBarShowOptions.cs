using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.InformationBar
{
    [Flags] public enum InformationBarShowOptions { }
}
