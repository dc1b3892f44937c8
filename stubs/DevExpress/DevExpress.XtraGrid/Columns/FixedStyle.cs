// Stands in for the DevExpress grid: whether a band is fixed at a side of the view.
namespace DevExpress.XtraGrid.Columns
{
    /// <summary>Whether a band stays at a side of the view when the view scrolls sideways.</summary>
    public enum FixedStyle
    {
        /// <summary>Scrolls with the view.</summary>
        None,

        /// <summary>Stays at the left.</summary>
        Left,

        /// <summary>Stays at the right.</summary>
        Right
    }
}
