// Stands in for the DevExpress grid: the base of the views and the column view with row handles, focus and editing.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A view of a grid: it lays out, paints and handles the rows of the grid's data source.</summary>
    public abstract class BaseView : Component
    {
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseWheel;
        public event EventHandler DoubleClick;
        public event EventHandler Layout;
        public event LayoutUpgadeEventHandler LayoutUpgrade;

        /// <summary>The name of the view kind; it selects the registered kind.</summary>
        protected virtual string ViewName => "BaseView";

        /// <summary>The grid of the view.</summary>
        public GridControl GridControl { get; set; }

        /// <summary>The view's name.</summary>
        public string Name { get; set; }

        /// <summary>The border.</summary>
        public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        /// <summary>The focused row's handle.</summary>
        public virtual int FocusedRowHandle { get; set; } = GridControl.InvalidRowHandle;

        /// <summary>Whether the view is being laid out in the designer.</summary>
        protected bool DesignMode => Site != null && Site.DesignMode;

        /// <summary>The view's layout.</summary>
        public BaseViewInfo GetViewInfo() { throw new NotImplementedException(); }

        /// <summary>Stops repainting until <see cref="EndUpdate"/>.</summary>
        public virtual void BeginUpdate() { throw new NotImplementedException(); }

        /// <summary>Ends a <see cref="BeginUpdate"/>.</summary>
        public virtual void EndUpdate() { throw new NotImplementedException(); }

        /// <summary>Repaints the view.</summary>
        public virtual void Invalidate() { throw new NotImplementedException(); }

        /// <summary>Repaints a rectangle of the view.</summary>
        public void InvalidateRect(Rectangle r) { throw new NotImplementedException(); }

        /// <summary>Lays the view out again.</summary>
        public virtual void LayoutChanged() { throw new NotImplementedException(); }

        /// <summary>Reloads and repaints the view.</summary>
        public virtual void Refresh() { throw new NotImplementedException(); }

        /// <summary>Saves columns, sorting and options to a stream.</summary>
        public virtual void SaveLayoutToStream(Stream stream) { throw new NotImplementedException(); }

        /// <summary>Restores what <see cref="SaveLayoutToStream"/> saved.</summary>
        public virtual void RestoreLayoutFromStream(Stream stream) { throw new NotImplementedException(); }

        /// <summary>Whether a handle is a valid row handle.</summary>
        public bool IsValidRowHandle(int rowHandle) { throw new NotImplementedException(); }

        /// <summary>The row handle shown after a row.</summary>
        public int GetNextVisibleRow(int rowHandle) { throw new NotImplementedException(); }
    }

    /// <summary>A view of columns: row handles, focused row and column, editing, sorting and selection.</summary>
    public abstract class ColumnView : BaseView
    {
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event EventHandler HiddenEditor;
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;
        public event SelectionChangedEventHandler SelectionChanged;

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public virtual GridColumn FocusedColumn { get; set; }
        public ColumnViewOptionsFind OptionsFind { get; } = new ColumnViewOptionsFind();
        public GridColumnSortInfoCollection SortInfo { get; } = new GridColumnSortInfoCollection();
        public StyleFormatConditionCollection FormatConditions { get; } = new StyleFormatConditionCollection();
        public BaseEdit ActiveEditor { get; protected set; }
        public bool IsEditing => ActiveEditor != null;
        public int RowCount => throw new NotImplementedException();
        public int DataRowCount => throw new NotImplementedException();
        public GridColumnReadOnlyCollection SortedColumns => throw new NotImplementedException();
        public GridColumnReadOnlyCollection VisibleColumns => throw new NotImplementedException();
        public int SelectedRowsCount => throw new NotImplementedException();
        public bool IsEmpty => throw new NotImplementedException();

        public object GetRow(int rowHandle) { throw new NotImplementedException(); }
        public object GetFocusedRow() { throw new NotImplementedException(); }
        public System.Data.DataRow GetDataRow(int rowHandle) { throw new NotImplementedException(); }
        public object GetRowCellValue(int rowHandle, GridColumn column) { throw new NotImplementedException(); }
        public object GetRowCellValue(int rowHandle, string fieldName) { throw new NotImplementedException(); }
        public void SetRowCellValue(int rowHandle, GridColumn column, object value) { throw new NotImplementedException(); }
        public void SetRowCellValue(int rowHandle, string fieldName, object value) { throw new NotImplementedException(); }
        public string GetRowCellDisplayText(int rowHandle, GridColumn column) { throw new NotImplementedException(); }
        public object GetFocusedRowCellValue(GridColumn column) { throw new NotImplementedException(); }
        public void SetFocusedRowCellValue(GridColumn column, object value) { throw new NotImplementedException(); }
        public int GetDataSourceRowIndex(int rowHandle) { throw new NotImplementedException(); }
        public int GetFocusedDataSourceRowIndex() { throw new NotImplementedException(); }
        public int GetRowHandle(int dataSourceIndex) { throw new NotImplementedException(); }
        public int GetVisibleRowHandle(int visibleIndex) { throw new NotImplementedException(); }
        public int GetVisibleIndex(int rowHandle) { throw new NotImplementedException(); }
        public bool IsDataRow(int rowHandle) { throw new NotImplementedException(); }
        public int LocateByValue(int startRowHandle, GridColumn column, object value) { throw new NotImplementedException(); }
        public int[] GetSelectedRows() { throw new NotImplementedException(); }
        public bool IsRowSelected(int rowHandle) { throw new NotImplementedException(); }
        public void SelectRow(int rowHandle) { throw new NotImplementedException(); }
        public void UnselectRow(int rowHandle) { throw new NotImplementedException(); }
        public virtual void SelectAll() { throw new NotImplementedException(); }
        public virtual void ClearSelection() { throw new NotImplementedException(); }
        public void BeginSelection() { throw new NotImplementedException(); }
        public void EndSelection() { throw new NotImplementedException(); }
        public void BeginDataUpdate() { throw new NotImplementedException(); }
        public void EndDataUpdate() { throw new NotImplementedException(); }
        public void RefreshData() { throw new NotImplementedException(); }
        public void ClearSorting() { throw new NotImplementedException(); }
        public virtual void ShowEditor() { throw new NotImplementedException(); }
        public virtual void HideEditor() { throw new NotImplementedException(); }
        public virtual void CloseEditor() { throw new NotImplementedException(); }
        public void CancelUpdateCurrentRow() { throw new NotImplementedException(); }
        public void MoveLast() { throw new NotImplementedException(); }
    }

    /// <summary>Draws a view from its layout.</summary>
    public class BaseViewPainter
    {
        /// <summary>Creates the painter of a view.</summary>
        public BaseViewPainter(BaseView view)
        {
            View = view;
        }

        /// <summary>The view painted.</summary>
        public BaseView View { get; }

        /// <summary>Draws the whole view.</summary>
        public virtual void Draw(Drawing.ViewDrawArgs e) { throw new NotImplementedException(); }
    }

    /// <summary>A cell: a row handle and a column.</summary>
    public class GridCell
    {
        /// <summary>Creates a cell.</summary>
        public GridCell(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
    }

    /// <summary>What the find panel allows.</summary>
    public class ColumnViewOptionsFind
    {
        public bool AllowFindPanel { get; set; } = true;
    }


    /// <summary>When a scroll bar shows.</summary>
    public enum ScrollVisibility { Never, Always, Auto }

    /// <summary>When cell buttons show.</summary>
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
}
