// Stands in for the DevExpress grid: what lies at a point of a grid view.
namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>What lies at a point of a grid view.</summary>
    public enum GridHitTest
    {
        /// <summary>Nothing of the view.</summary>
        None,

        /// <summary>A column header.</summary>
        Column,

        /// <summary>The right edge of a column header, where it is sized.</summary>
        ColumnEdge,

        /// <summary>The header panel outside any header.</summary>
        ColumnPanel,

        /// <summary>A cell.</summary>
        RowCell,

        /// <summary>The indicator of a row.</summary>
        RowIndicator,

        /// <summary>A row, right of its cells.</summary>
        Row,

        /// <summary>The space below the rows.</summary>
        EmptyRow,

        /// <summary>The vertical scroll bar.</summary>
        VScrollBar,

        /// <summary>The horizontal scroll bar.</summary>
        HScrollBar
    }
}
