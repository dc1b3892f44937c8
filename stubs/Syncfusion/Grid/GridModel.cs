// Stand-in for Syncfusion.Windows.Forms.Grid.GridModel (Syncfusion.Grid.Windows): the cells of a
// grid: their count, sizes, models and styles, and the events through which the grid asks for them.

using System;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// The model of a grid.
    /// </summary>
    public sealed class GridModel
    {
        private readonly GridModelRowOperations _rows = new GridModelRowOperations();
        private readonly GridCellModelCollection _cellModels = new GridCellModelCollection();
        private readonly GridModelRowColSizeIndexer _colWidths;
        private readonly GridModelHideColsIndexer _hideCols;

        internal GridModel(GridDataBoundGrid grid)
        {
            Grid = grid;
            _colWidths = new GridModelRowColSizeIndexer(this);
            _hideCols = new GridModelHideColsIndexer(grid.OnLayoutChanged);
        }

        /// <summary>
        /// Raised for each cell the grid shows or GetCellInfo reads.
        /// </summary>
        public event EventHandler<GridQueryCellInfoEventArgs> QueryCellInfo;

        /// <summary>
        /// Raised each time the width of a visible column is read.
        /// </summary>
        public event EventHandler<GridRowColSizeEventArgs> QueryColWidth;

        /// <summary>
        /// Raised for each cell text the grid shows.
        /// </summary>
        public event EventHandler<GridCellTextEventArgs> QueryCellFormattedText;

        public GridModelRowOperations Rows
        {
            get { return _rows; }
        }

        /// <summary>
        /// The index of the last row: the header rows and one row per item of the bound list.
        /// </summary>
        public int RowCount
        {
            get { return _rows.HeaderCount + Grid.ItemCount; }
        }

        /// <summary>
        /// The index of the last column: one column per bound column.
        /// </summary>
        public int ColCount
        {
            get { return Grid.BoundColumnCount; }
        }

        public GridModelRowColSizeIndexer ColWidths
        {
            get { return _colWidths; }
        }

        public GridModelHideColsIndexer HideCols
        {
            get { return _hideCols; }
        }

        public GridCellModelCollection CellModels
        {
            get { return _cellModels; }
        }

        internal GridDataBoundGrid Grid { get; private set; }

        /// <summary>
        /// Fills <paramref name="style"/> with the style and value of the cell, as the grid shows it;
        /// false when there is no such cell.
        /// </summary>
        public bool GetCellInfo(int rowIndex, int colIndex, GridStyleInfo style)
        {
            if (rowIndex < 0 || rowIndex > RowCount || colIndex < 0 || colIndex > ColCount)
                return false;
            style.Inherit(Grid.GetCellStyle(rowIndex, colIndex));
            return true;
        }

        internal void RaiseQueryCellInfo(GridQueryCellInfoEventArgs e)
        {
            QueryCellInfo?.Invoke(Grid, e);
        }

        internal void RaiseQueryColWidth(GridRowColSizeEventArgs e)
        {
            QueryColWidth?.Invoke(Grid, e);
        }

        internal void RaiseQueryCellFormattedText(GridCellTextEventArgs e)
        {
            QueryCellFormattedText?.Invoke(Grid, e);
        }
    }
}
