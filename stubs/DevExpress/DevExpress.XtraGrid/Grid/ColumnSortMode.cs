// Stands in for the DevExpress grid: how a column sorts its rows.
namespace DevExpress.XtraGrid
{
    /// <summary>How a column sorts: by value, by display text, or by the view's CustomColumnSort event.</summary>
    public enum ColumnSortMode
    {
        /// <summary>By value.</summary>
        Default,

        /// <summary>By value.</summary>
        Value,

        /// <summary>By the text shown.</summary>
        DisplayText,

        /// <summary>By the view's CustomColumnSort event; values it leaves unhandled sort by value.</summary>
        Custom
    }
}
