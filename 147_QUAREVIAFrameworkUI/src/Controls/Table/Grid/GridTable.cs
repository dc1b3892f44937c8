namespace QUAREVIA.Framework.UI.Controls.Table.Grid
{
    /// <summary>
    /// A table: the grid control that shows a <see cref="ThemedView.ThemedBandedGridView"/>. The view
    /// is attached by setting its <c>GridControl</c> to the table.
    /// </summary>
    public class GridTable : GridControl
    {
    }
}
