// Stands in for the DevExpress grid: the kind of a grid view's context menu.
namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>What a context menu of a grid view is for.</summary>
    public enum GridMenuType
    {
        /// <summary>A column header.</summary>
        Column,

        /// <summary>A row.</summary>
        Row
    }
}
