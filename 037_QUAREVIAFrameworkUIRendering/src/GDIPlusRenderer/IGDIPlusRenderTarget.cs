/*
 * A GDI+ render target lends a Graphics in BeginRender and takes it back in EndRender.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QUAREVIA.Framework.UI.Rendering.GDIPlusRenderer
{
    interface IGDIPlusRenderTarget
    {
        Graphics BeginRender();
        void EndRender();
    }
}
