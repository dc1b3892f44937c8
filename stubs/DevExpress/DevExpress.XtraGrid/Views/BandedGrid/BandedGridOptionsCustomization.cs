// Stands in for the DevExpress grid: what the user may change in a banded grid view.
namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>What the user may change in a banded view, including moving bands between parents.</summary>
    public class BandedGridOptionsCustomization : Grid.GridOptionsCustomization
    {
        /// <summary>Whether a band may be dragged under another parent band.</summary>
        public bool AllowChangeBandParent { get; set; }
    }
}
