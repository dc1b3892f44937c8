// Stands in for the DevExpress grid: what lies at a point of a banded grid view.
namespace DevExpress.XtraGrid.Views.BandedGrid.ViewInfo
{
    /// <summary>What lies at a point of a banded view.</summary>
    public enum BandedGridHitTest
    {
        /// <summary>Nothing of the view.</summary>
        None,

        /// <summary>Part of the view that is nothing in particular, such as the header panels outside the headers.</summary>
        Empty,

        /// <summary>A band header.</summary>
        Band,

        /// <summary>The right edge of a band header, where it is sized.</summary>
        BandEdge,

        /// <summary>The band panel outside any band header.</summary>
        BandPanel,

        /// <summary>A column header.</summary>
        Column,

        /// <summary>The right edge of a column header.</summary>
        ColumnEdge,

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
