// Stands in for the DevExpress library: data options of grid columns.
namespace DevExpress.Data
{
    /// <summary>Sort direction of a column.</summary>
    public enum ColumnSortOrder { None, Ascending, Descending }

    /// <summary>The type of values a column holds that are not read from the data source.</summary>
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
