// Stands in for the DevExpress grid: where a dragged band header would drop.
using DevExpress.XtraGrid.Views.BandedGrid;

namespace DevExpress.XtraGrid.Dragging
{
    /// <summary>Where a dragged band would drop: the band collection it would join, and its position there.</summary>
    public class BandPositionInfo : PositionInfo
    {
        /// <summary>The bands the dragged band would join: the view's top bands or a band's children.</summary>
        public GridBandCollection DestinationCollection { get; set; }
    }
}
