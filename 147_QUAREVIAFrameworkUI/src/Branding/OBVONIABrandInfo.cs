using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Branding
{
    public class OBVONIABrandInfo : QUAREVIA.Framework.UI.BrandingContract.IBrandInfo { }
}
