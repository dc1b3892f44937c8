// Stand-in for Syncfusion.Windows.Forms.Grid.GridResizeCellsBehavior (Syncfusion.Grid.Windows): how the user can resize rows or columns; this replacement has no resizing by mouse.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// How the user can resize rows or columns; this replacement has no resizing by mouse.
    /// </summary>
    public enum GridResizeCellsBehavior
    {
        None
    }
}
