// Stands in for the DevExpress library: the column headers of a tree list laid out.
using System.Collections.Generic;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>The column headers laid out, left to right.</summary>
    public class ColumnsInfo : List<ColumnInfo>
    {
        /// <summary>The header of a column, or null when the column is hidden.</summary>
        public ColumnInfo this[TreeListColumn column] => Find(c => c.Column == column && c.Column != null);
    }
}
