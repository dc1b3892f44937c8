using System.Drawing;
using System.Drawing.Drawing2D;

namespace QUAREVIA.Framework.Core.Utility.Shell
{
    /// <summary>Drawing of shell icons (tray and file icons).</summary>
    public static class DrawingUtilities
    {
        /// <summary>
        /// An icon of <paramref name="size"/> showing <paramref name="baseIcon"/> with
        /// <paramref name="overlayIcon"/> drawn over it (both scaled to the size). The icon's
        /// native handle lives as long as the process, so create such icons once (for a tray icon).
        /// </summary>
        public static Icon CreateOverlayedIcon(Icon baseIcon, Icon overlayIcon, Size size)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(baseIcon, "baseIcon");
            QUAREVIAUtils.VerifyArgumentNotNull(overlayIcon, "overlayIcon");

            using (var bitmap = new Bitmap(size.Width, size.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    var bounds = new Rectangle(Point.Empty, size);
                    graphics.DrawIcon(new Icon(baseIcon, size), bounds);
                    graphics.DrawIcon(new Icon(overlayIcon, size), bounds);
                }
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }
    }
}
