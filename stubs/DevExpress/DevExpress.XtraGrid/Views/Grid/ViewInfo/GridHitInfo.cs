// Stands in for the DevExpress grid: what lies at a point of a grid view.
using System.Drawing;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>What lies at a point of a grid view: the part, the row and the column.</summary>
    public class GridHitInfo
    {
        /// <summary>The point tested.</summary>
        public Point HitPoint { get; set; }

        /// <summary>The row at the point, or <see cref="GridControl.InvalidRowHandle"/>.</summary>
        public int RowHandle { get; set; } = GridControl.InvalidRowHandle;

        /// <summary>The column at the point, or null.</summary>
        public GridColumn Column { get; set; }

        /// <summary>The part at the point.</summary>
        public GridHitTest HitTest { get; set; }

        /// <summary>Whether the point is on a row: a cell, the row's indicator or the row right of its cells.</summary>
        public bool InRow => HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator || HitTest == GridHitTest.Row;

        /// <summary>Whether the point is on a cell.</summary>
        public bool InRowCell => HitTest == GridHitTest.RowCell;

        /// <summary>Whether the point is on a column header or its edge.</summary>
        public bool InColumn => HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnEdge;
    }
}
