// Stand-in for Syncfusion.Windows.Forms.Grid.GridModelRowColSizeIndexer (Syncfusion.Grid.Windows):
// the widths of a grid's columns, asked from GridModel.QueryColWidth each time they are read.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Column widths of a grid model.
    /// </summary>
    public sealed class GridModelRowColSizeIndexer
    {
        private readonly GridModel _model;

        internal GridModelRowColSizeIndexer(GridModel model)
        {
            _model = model;
        }

        /// <summary>
        /// The width of column <paramref name="index"/> in pixels; 0 for a hidden column.
        /// </summary>
        public int this[int index]
        {
            get { return _model.Grid.GetColWidth(index); }
        }

        /// <summary>
        /// The summed width of the columns <paramref name="from"/> to <paramref name="to"/>.
        /// </summary>
        public int GetTotal(int from, int to)
        {
            int total = 0;
            for (int index = from; index <= to; index++)
                total += this[index];
            return total;
        }
    }
}
