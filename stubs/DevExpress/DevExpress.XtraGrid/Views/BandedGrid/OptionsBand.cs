// Stands in for the DevExpress grid: what the user may do with a band.
namespace DevExpress.XtraGrid.Views.BandedGrid
{
    /// <summary>Whether the user may move or size a band.</summary>
    public class OptionsBand
    {
        /// <summary>Whether the band header may be dragged to another place.</summary>
        public bool AllowMove { get; set; } = true;

        /// <summary>Whether the band may be sized by its header's edge.</summary>
        public bool AllowSize { get; set; } = true;

        /// <summary>Whether the band's columns keep their widths when the view sizes its columns to fill it.</summary>
        public bool FixedWidth { get; set; }
    }
}
