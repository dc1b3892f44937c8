// Stands in for the DevExpress grid: the columns of a view.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>Whether a column or band is fixed at a side.</summary>
    public enum FixedStyle { None, Left, Right }

    /// <summary>A column of a view, bound to a field of the rows.</summary>
    public class GridColumn
    {
        public string FieldName { get; set; } = string.Empty;
        public string Caption { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        public object Tag { get; set; }
        public FixedStyle Fixed { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public AppearanceObjectEx AppearanceCell { get; } = new AppearanceObjectEx();
        public AppearanceObjectEx AppearanceHeader { get; } = new AppearanceObjectEx();

        /// <summary>The column's index in its view's columns.</summary>
        public int ColumnHandle { get; internal set; } = -1;

        /// <summary>The column's position among all columns.</summary>
        public int AbsoluteIndex => ColumnHandle;

        /// <summary>The view of the column.</summary>
        public BaseView View { get; internal set; }

        /// <summary>The width that shows the widest cell and the header.</summary>
        public int GetBestWidth() { throw new NotImplementedException(); }

        /// <summary>Sets the width to the best width.</summary>
        public void BestFit() { throw new NotImplementedException(); }
    }

    /// <summary>What a column allows.</summary>
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool AllowShowHide { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool TabStop { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; }
    }

    /// <summary>The columns of a view.</summary>
    public class GridColumnCollection : Collection<GridColumn>
    {
        /// <summary>The column bound to a field, or null.</summary>
        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);

        /// <summary>Adds a visible column bound to a field.</summary>
        public GridColumn AddField(string fieldName) { throw new NotImplementedException(); }

        /// <summary>Adds several columns.</summary>
        public void AddRange(GridColumn[] columns) { throw new NotImplementedException(); }

        /// <summary>The column bound to a field, or null.</summary>
        public GridColumn ColumnByFieldName(string fieldName)
        {
            foreach (GridColumn column in this)
            {
                if (column.FieldName == fieldName)
                    return column;
            }
            return null;
        }
    }

    /// <summary>A read-only list of columns, such as the sorted or the visible ones.</summary>
    public class GridColumnReadOnlyCollection : ReadOnlyCollection<GridColumn>
    {
        internal GridColumnReadOnlyCollection(IList<GridColumn> list) : base(list) { }
    }

    /// <summary>A column and its sort direction.</summary>
    public class GridColumnSortInfo
    {
        /// <summary>Creates the sorting of a column.</summary>
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        public GridColumn Column { get; }
        public ColumnSortOrder SortOrder { get; }
    }

    /// <summary>The sorting of a view, column by column.</summary>
    public class GridColumnSortInfoCollection : Collection<GridColumnSortInfo>
    {
        /// <summary>Replaces the sorting.</summary>
        public void AddRange(GridColumnSortInfo[] sortInfos) { throw new NotImplementedException(); }
    }
}
