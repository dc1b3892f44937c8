// Stands in for the DevExpress grid: the headers of a laid out grid view.
using System.Collections.ObjectModel;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>The headers of a laid out view: the indicator, the shown columns and the empty space right of them.</summary>
    public class GridColumnsInfo : Collection<GridColumnInfoArgs>
    {
        /// <summary>The header of a column, or null.</summary>
        public GridColumnInfoArgs this[GridColumn column]
        {
            get
            {
                if (column == null)
                    return null;
                foreach (GridColumnInfoArgs info in this)
                {
                    if (info.Column == column)
                        return info;
                }
                return null;
            }
        }

        /// <summary>The number of column headers.</summary>
        public int ColumnsCount
        {
            get
            {
                int count = 0;
                foreach (GridColumnInfoArgs info in this)
                {
                    if (info.Type == GridColumnInfoType.ColumnBody)
                        count++;
                }
                return count;
            }
        }

        /// <summary>The first column header, or null.</summary>
        public GridColumnInfoArgs FirstColumnInfo
        {
            get
            {
                foreach (GridColumnInfoArgs info in this)
                {
                    if (info.Type == GridColumnInfoType.ColumnBody)
                        return info;
                }
                return null;
            }
        }

        /// <summary>The last column header, or null.</summary>
        public GridColumnInfoArgs LastColumnInfo
        {
            get
            {
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (this[i].Type == GridColumnInfoType.ColumnBody)
                        return this[i];
                }
                return null;
            }
        }
    }
}
