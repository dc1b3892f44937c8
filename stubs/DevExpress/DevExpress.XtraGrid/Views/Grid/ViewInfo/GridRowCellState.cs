// Stands in for the DevExpress grid: the state flags of a row or cell of a grid view.
using System;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>The state of a row or cell: focus of the grid, the row and the cell, and selection.</summary>
    [Flags]
    public enum GridRowCellState
    {
        /// <summary>Nothing.</summary>
        Default = 0,

        /// <summary>The row is the focused row.</summary>
        Focused = 1,

        /// <summary>The row or cell is selected.</summary>
        Selected = 2,

        /// <summary>The grid has the focus.</summary>
        GridFocused = 4,

        /// <summary>The row is the focused row.</summary>
        RowFocused = 8,

        /// <summary>The cell is the focused cell.</summary>
        CellFocused = 16,

        /// <summary>The row is selected in a multi-select view.</summary>
        RowMultiSelected = 32
    }
}
