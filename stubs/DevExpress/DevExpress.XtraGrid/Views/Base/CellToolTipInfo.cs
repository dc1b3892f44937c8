// Stands in for the DevExpress grid: the cell a tooltip belongs to.
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>The object a tooltip belongs to: a cell, so that a tooltip controller can tell when the mouse moved to another cell.</summary>
    public class CellToolTipInfo
    {
        /// <summary>Creates the object of a cell.</summary>
        public CellToolTipInfo(int rowHandle, GridColumn column, object cellObject)
        {
            RowHandle = rowHandle;
            Column = column;
            CellObject = cellObject;
        }

        /// <summary>The row handle.</summary>
        public int RowHandle { get; }

        /// <summary>The column.</summary>
        public GridColumn Column { get; }

        /// <summary>What in the cell the tooltip is about.</summary>
        public object CellObject { get; }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            var other = obj as CellToolTipInfo;
            return other != null && other.RowHandle == RowHandle && other.Column == Column && Equals(other.CellObject, CellObject);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return RowHandle ^ (Column == null ? 0 : Column.GetHashCode());
        }
    }
}
