// Stand-in for Syncfusion.Windows.Forms.Grid.GridModelDataBinder (Syncfusion.Grid.Windows): joins a
// data-bound grid's columns to the properties of its list's items.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// The data binder of a grid.
    /// </summary>
    public sealed class GridModelDataBinder
    {
        private readonly GridDataBoundGrid _grid;

        internal GridModelDataBinder(GridDataBoundGrid grid)
        {
            _grid = grid;
        }

        /// <summary>
        /// Takes the grid's bound columns (or, when it has none, one column per item property) and
        /// finds the item property each one shows.
        /// </summary>
        public void InitializeColumns()
        {
            _grid.BindColumns();
        }
    }
}
