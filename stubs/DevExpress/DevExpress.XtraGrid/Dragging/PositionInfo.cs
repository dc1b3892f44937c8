// Stands in for the DevExpress grid: where a dragged header would drop.
using System.Drawing;

namespace DevExpress.XtraGrid.Dragging
{
    /// <summary>Where a dragged column or band header would drop: its new position, the place to mark, and whether the drop is allowed.</summary>
    public class PositionInfo
    {
        /// <summary>The position the header would take among its shown siblings; -1 when dropped off the headers, which hides it.</summary>
        public int Index { get; set; } = -1;

        /// <summary>Whether the drop is allowed; DragObjectOver handlers may clear it.</summary>
        public bool Valid { get; set; }

        /// <summary>The place marked as the drop target.</summary>
        public Rectangle Bounds { get; set; }
    }
}
