namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// Creates the cells of a row, one call per grid column. A row asks again whenever the grid gets
    /// a new column, so rows can be built before the grid has all its columns. Returning null
    /// leaves the column to the cell on its left, which then spans it.
    /// </summary>
    public interface ICellFactory
    {
        /// <summary>Creates the cell for the column at <paramref name="columnIndex"/>, or null.</summary>
        Cell CreateCell(int columnIndex);
    }
}
