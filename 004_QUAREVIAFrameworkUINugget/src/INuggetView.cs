/*
 * Drawing side of a nugget: its size, tooltip text and painting.
 */
using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Nugget
{
    public interface INuggetView
    {
        Size Size { get; }

        String ToolTipText { get; }

        void Paint(Graphics g, NuggetRenderFlags flags);
    }
}
