using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>Rows dragged within a view and dropped at a row.</summary>
    public class DragDropRowsEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for <paramref name="selectedRowHandles"/> dropped at <paramref name="rowHandle"/>.</summary>
        public DragDropRowsEventArgs(int rowHandle, IEnumerable<int> selectedRowHandles)
        {
            RowHandle = rowHandle;
            SelectedRowHandles = selectedRowHandles;
        }

        /// <summary>The row the rows were dropped at (they go before it); an invalid handle for the end.</summary>
        public int RowHandle { get; }

        /// <summary>The dragged rows.</summary>
        public IEnumerable<int> SelectedRowHandles { get; }
    }
}
