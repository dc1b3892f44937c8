// Stands in for the DevExpress grid: which scroll bar a multi-row layout view uses.
namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>Which scroll bar a layout view in a multi-record mode uses.</summary>
    public enum ScrollBarOrientation
    {
        /// <summary>As the mode decides: vertical for rows.</summary>
        Default,

        /// <summary>Horizontal.</summary>
        Horizontal,

        /// <summary>Vertical.</summary>
        Vertical
    }
}
