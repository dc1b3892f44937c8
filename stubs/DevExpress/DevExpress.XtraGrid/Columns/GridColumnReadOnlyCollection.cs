// Stands in for the DevExpress grid: a read-only list of columns, such as the sorted or the shown ones.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>A read-only list of columns, such as the sorted or the shown ones.</summary>
    public class GridColumnReadOnlyCollection : ReadOnlyCollection<GridColumn>
    {
        internal GridColumnReadOnlyCollection(IList<GridColumn> list)
            : base(list)
        {
        }
    }
}
