using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.BrandingContract
{
    public class PredefinedColorThemes { }
}
