// Stands in for the DevExpress grid: the rows of a laid out grid view.
using System.Collections.ObjectModel;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>The rows shown by a laid out grid view, from the top.</summary>
    public class GridRowInfoCollection : Collection<GridRowInfo>
    {
        /// <summary>Whether no row is shown.</summary>
        public bool IsEmpty => Count == 0;

        /// <summary>The shown row of a handle, or null.</summary>
        public GridRowInfo GetInfoByHandle(int rowHandle)
        {
            foreach (GridRowInfo row in this)
            {
                if (row.RowHandle == rowHandle)
                    return row;
            }
            return null;
        }

        /// <summary>The shown row of a handle, or null.</summary>
        public GridRowInfo FindRow(int rowHandle)
        {
            return GetInfoByHandle(rowHandle);
        }
    }
}
