// Stands in for the DevExpress grid: how a layout view arranges its cards.
namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>How a layout view arranges its cards.</summary>
    public enum LayoutViewMode
    {
        /// <summary>One card at a time.</summary>
        SingleRecord,

        /// <summary>Cards in one row.</summary>
        Row,

        /// <summary>Cards in one column.</summary>
        Column,

        /// <summary>Cards in rows that wrap at the view's width.</summary>
        MultiRow,

        /// <summary>Cards in columns that wrap at the view's height; arranged here as rows that wrap.</summary>
        MultiColumn,

        /// <summary>Cards on a carousel; arranged here as rows that wrap.</summary>
        Carousel
    }
}
