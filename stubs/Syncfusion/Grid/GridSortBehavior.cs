// Stand-in for Syncfusion.Windows.Forms.Grid.GridSortBehavior (Syncfusion.Grid.Windows): what a click on a column header sorts.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// What a click on a column header sorts.
    /// </summary>
    public enum GridSortBehavior
    {
        None,
        SingleClick
    }
}
