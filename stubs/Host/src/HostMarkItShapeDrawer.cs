// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// drawer of its mark-it shapes (the marks its charts put on bars where a condition holds). The
// host's shape renderer is not rebuilt: the stand-in draws no shape (the device context it is handed
// can't be drawn on under Mono's GDI+), so the shapes' images stay blank.

using AutomationLib;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's mark-it shapes: shape index and shape are the same in the stand-in, and a shape
    /// drawn leaves the device context as it was.
    /// </summary>
    public sealed class HostMarkItShapeDrawer : ICQGMarkItShapeDrawer
    {
        /// <inheritdoc />
        public void DrawShape(int hdc, int shapeIndex, uint color, int x, int y, int cx, int cy)
        {
            Log.Debug("[HostMarkItShapeDrawer.DrawShape] Shape {0} ({1}x{2}) is not drawn by the stand-in.", shapeIndex, cx, cy);
        }

        /// <inheritdoc />
        public int GetShape(int shapeIndex)
        {
            return shapeIndex;
        }
    }
}
