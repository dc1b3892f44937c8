using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.Utility.Miscellaneous
{
    public class RollbackArchive<T> { }
}
