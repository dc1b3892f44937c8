// Stands in for the DevExpress grid: the grid view (rows of cells under column headers) and its options.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>A view of rows of cells under column headers.</summary>
    public class GridView : ColumnView
    {
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event CustomDrawEventHandler CustomDrawEmptyForeground;
        public event RowCellStyleEventHandler RowCellStyle;
        public event RowStyleEventHandler RowStyle;
        public event RowFilterEventHandler CustomRowFilter;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event CustomRowCellEditEventHandler CustomRowCellEditForEditing;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event DragObjectOverEventHandler DragObjectOver;
        public event DragObjectDropEventHandler DragObjectDrop;
        public event EventHandler TopRowChanged;
        public event EventHandler LeftCoordChanged;

        /// <summary>Creates a view.</summary>
        public GridView() { }

        /// <summary>Creates a view of a grid.</summary>
        public GridView(GridControl grid) { GridControl = grid; }

        /// <inheritdoc />
        protected override string ViewName => "GridView";

        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridViewAppearances PaintAppearance => Appearance;
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public OptionsLayoutGrid OptionsLayout { get; } = new OptionsLayoutGrid();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public ScrollVisibility HorzScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public ScrollVisibility VertScrollVisibility { get; set; } = ScrollVisibility.Auto;
        public int TopRowIndex { get; set; }
        public int LeftCoord { get; set; }
        public int HotTrackRow => throw new NotImplementedException();
        public bool ShowHorizontalLines => OptionsView.ShowHorizontalLines != DefaultBoolean.False;
        public bool ShowVerticalLines => OptionsView.ShowVerticalLines != DefaultBoolean.False;
        public Rectangle ViewRect => throw new NotImplementedException();

        public GridHitInfo CalcHitInfo(Point pt) { throw new NotImplementedException(); }
        public GridHitInfo CalcHitInfo(int x, int y) { return CalcHitInfo(new Point(x, y)); }
        public bool IsCellSelected(int rowHandle, GridColumn column) { throw new NotImplementedException(); }
        public void SelectCell(int rowHandle, GridColumn column) { throw new NotImplementedException(); }
        public void CopyToClipboard() { throw new NotImplementedException(); }
        public void BestFitColumns() { throw new NotImplementedException(); }
        public void MakeRowVisible(int rowHandle) { throw new NotImplementedException(); }
        public void MakeColumnVisible(GridColumn column) { throw new NotImplementedException(); }
        public bool IsRowVisible(int rowHandle) { throw new NotImplementedException(); }
        public void InvalidateRow(int rowHandle) { throw new NotImplementedException(); }
        public void InvalidateRows() { throw new NotImplementedException(); }
        public void InvalidateRowCell(int rowHandle, GridColumn column) { throw new NotImplementedException(); }
        public void RefreshRowCell(int rowHandle, GridColumn column) { throw new NotImplementedException(); }
        public void SortColumn(GridColumn column, Data.ColumnSortOrder sortOrder) { throw new NotImplementedException(); }

        protected virtual void RaiseCustomDrawEmptyForeground(CustomDrawEventArgs e) { throw new NotImplementedException(); }
        protected virtual void RaiseDragObjectOver(DragObjectOverEventArgs e) { throw new NotImplementedException(); }
        protected virtual void RaisePopupMenuShowing(PopupMenuShowingEventArgs e) { throw new NotImplementedException(); }
    }

    public enum DrawFocusRectStyle { None, RowFocus, CellFocus, RowFullFocus }
    public enum GridMenuType { User, Summary, Column, Group, Row }
    public enum GridMultiSelectMode { RowSelect, CellSelect }
    public enum RowVisibleState { Hidden, Visible, Partially }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool AutoPopulateColumns { get; set; } = true;
        public bool CopyToClipboardWithColumnHeaders { get; set; } = true;
        public bool ImmediateUpdateRowPosition { get; set; } = true;
        public EditorShowMode EditorShowMode { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public class GridOptionsNavigation
    {
        public bool UseTabKey { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
        public bool InvertSelection { get; set; }
        public bool UseIndicatorForSelection { get; set; } = true;
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowDetailButtons { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool RowAutoHeight { get; set; }
        public DefaultBoolean ShowHorizontalLines { get; set; }
        public DefaultBoolean ShowVerticalLines { get; set; }
        public DefaultBoolean ShowPreviewRowLines { get; set; }
    }

    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
        public bool ShowDetailTabs { get; set; } = true;
    }

    public class OptionsColumnLayout
    {
        public bool RemoveOldColumns { get; set; } = true;
        public bool StoreAllOptions { get; set; }
        public bool StoreAppearance { get; set; }
        public bool StoreLayout { get; set; } = true;
    }

    public class OptionsLayoutGrid
    {
        public OptionsColumnLayout Columns { get; } = new OptionsColumnLayout();
        public bool StoreAllOptions { get; set; }
        public string LayoutVersion { get; set; } = string.Empty;
    }

    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanelSelected { get; } = new AppearanceObject();
        public AppearanceObject RowHeader { get; } = new AppearanceObject();
        public AppearanceObject RowHeaderSelected { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
        public void BeginUpdate() { }
        public void EndUpdate() { }
    }

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = appearance;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Appearance = appearance;
        }

        public int RowHandle { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    public class RowFilterEventArgs : EventArgs
    {
        public RowFilterEventArgs(int listSourceRow) { ListSourceRow = listSourceRow; }

        public int ListSourceRow { get; }
        public bool Visible { get; set; } = true;
        public bool Handled { get; set; }
    }

    public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);

    public class CustomRowCellEditEventArgs : EventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
        {
            RowHandle = rowHandle;
            Column = column;
            RepositoryItem = repositoryItem;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, DXPopupMenu menu, GridHitInfo hitInfo)
        {
            MenuType = menuType;
            Menu = menu;
            HitInfo = hitInfo;
        }

        public GridMenuType MenuType { get; }
        public DXPopupMenu Menu { get; set; }
        public GridHitInfo HitInfo { get; }
        public bool Allow { get; set; } = true;
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>A context menu of a view.</summary>
    public class DXPopupMenu : DXSubMenuItem
    {
    }
}
