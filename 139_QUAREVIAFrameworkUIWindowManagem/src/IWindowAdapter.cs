/*
 * Defines the snapping-mode flags and the interfaces for getting snapping rectangles from a window
 * and for letting an adapter drop its window reference.
 */
using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    [Flags()]
    public enum SnappingMode
    {
        None = 0x0,
        InnerSide = 0x1,
        OuterSide = 0x2,
        BothSides = InnerSide | OuterSide,
        Active = 0x4,
        Passive = 0x10,
        Clustering = 0x20,
        /// <summary>
        /// Composite masks: outer snapping keeps every flag except InnerSide, and inner snapping is
        /// InnerSide with Passive.
        /// </summary>
        OuterSnapping = OuterSide | Active | Passive | Clustering,
        InnerSnapping = InnerSide | Passive
    }

    public interface ISnappingRectanglesProvider
    {
        SnappingRectangle[] SnappingRectangles { get; }
    }

    public interface IWindowAdapter
    {
        Form Window { get; }
        void ReleaseWindow();
    }
}
