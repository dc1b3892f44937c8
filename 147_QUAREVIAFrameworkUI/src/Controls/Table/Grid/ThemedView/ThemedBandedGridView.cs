namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// The themed banded view the client's tables show (<see cref="GridTable"/>).
    /// </summary>
    public class ThemedBandedGridView : ThemedBandedGridViewBase
    {
        /// <summary>Creates a view shown by <paramref name="grid"/> (null: set GridControl later).</summary>
        public ThemedBandedGridView(DevExpress.XtraGrid.GridControl grid)
            : base(grid)
        {
        }
    }
}
