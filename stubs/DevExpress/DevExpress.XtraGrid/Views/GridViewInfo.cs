// Stands in for the DevExpress grid: the layout of a grid view (rows, cells, header rectangles) and hit testing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    /// <summary>The layout of a view.</summary>
    public abstract class BaseViewInfo
    {
        /// <summary>A point that stands for no point.</summary>
        public static readonly Point EmptyPoint = new Point(-10000, -10000);

        protected BaseViewInfo(BaseView view) { View = view; }

        public BaseView View { get; }
        public bool IsReady { get; protected set; }

        /// <summary>Lays the view out in its bounds.</summary>
        public virtual void Calc(Graphics g, Rectangle bounds) { throw new NotImplementedException(); }
    }
}

namespace DevExpress.XtraGrid.Views.Base.Handler
{
    /// <summary>Handles mouse and keys of a view.</summary>
    public class BaseViewHandler
    {
        public BaseViewHandler(BaseView view) { View = view; }

        public BaseView View { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    [Flags]
    public enum GridRowCellState { Default = 0, Focused = 1, Selected = 2, GridFocused = 4, RowFocused = 8, CellFocused = 16, RowMultiSelected = 32, Dirty = 64 }

    public enum GridHitTest { None, Column, ColumnEdge, ColumnPanel, RowCell, RowIndicator, Row, EmptyRow, GroupPanel, VScrollBar, HScrollBar }

    /// <summary>The layout of a grid view.</summary>
    public class GridViewInfo : BaseViewInfo
    {
        public GridViewInfo(GridView view) : base(view) { }

        public new GridView View => (GridView)base.View;
        public GridRowInfoCollection RowsInfo { get; } = new GridRowInfoCollection();
        public GridColumnsInfo ColumnsInfo { get; } = new GridColumnsInfo();
        public GridViewRects ViewRects { get; } = new GridViewRects();
        public int MinRowHeight { get; protected set; }

        public GridCellInfo GetGridCellInfo(int rowHandle, GridColumn column) { throw new NotImplementedException(); }
        public virtual GridHitInfo CalcHitInfo(Point pt) { throw new NotImplementedException(); }
        public int CalcRealViewHeight(Rectangle viewRect) { throw new NotImplementedException(); }
        public virtual void CalcAfterVertScroll(Graphics g, Rectangle bounds, bool useCache) { throw new NotImplementedException(); }
    }

    public class GridViewRects
    {
        public Rectangle Bounds { get; set; }
        public Rectangle Client { get; set; }
        public Rectangle Rows { get; set; }
        public Rectangle EmptyRows { get; set; }
        public Rectangle BandPanel { get; set; }
        public Rectangle ColumnPanel { get; set; }
        public Rectangle FixedLeft { get; set; }
        public Rectangle Scroll { get; set; }
        public int ColumnPanelLeft { get; set; }
        public int DataRectRight { get; set; }
        public int IndicatorWidth { get; set; }
    }

    public class GridHitInfo
    {
        public Point HitPoint { get; set; }
        public int RowHandle { get; set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; set; }
        public GridHitTest HitTest { get; set; }
        public bool InRow => RowHandle != GridControl.InvalidRowHandle;
        public bool InRowCell => HitTest == GridHitTest.RowCell;
    }

    public class GridRowInfo
    {
        public int RowHandle { get; set; }
        public Rectangle TotalBounds { get; set; }
        public Rectangle DataBounds { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool IsGroupRow { get; set; }
        public GridRowCellState RowState { get; set; }
        public int RowLineHeight { get; set; }
        public IndentInfoCollection Lines { get; } = new IndentInfoCollection();
    }

    public class GridDataRowInfo : GridRowInfo
    {
        public GridCellInfoCollection Cells { get; } = new GridCellInfoCollection();
    }

    public class GridRowInfoCollection : Collection<GridRowInfo>
    {
        public GridRowInfo GetInfoByHandle(int rowHandle)
        {
            foreach (GridRowInfo row in this)
            {
                if (row.RowHandle == rowHandle)
                    return row;
            }
            return null;
        }

        public GridRowInfo FindRow(int rowHandle) { return GetInfoByHandle(rowHandle); }
    }

    public class GridCellInfo
    {
        public static readonly GridCellInfo EmptyCellInfo = new GridCellInfo();

        public GridColumnInfoArgs ColumnInfo { get; set; }
        public GridColumn Column => ColumnInfo?.Column;
        public GridRowInfo RowInfo { get; set; }
        public int RowHandle => RowInfo?.RowHandle ?? GridControl.InvalidRowHandle;
        public Rectangle Bounds { get; set; }
        public Rectangle CellValueRect { get; set; }
        public Rectangle CellButtonRect { get; set; }
        public object CellValue { get; set; }
        public GridRowCellState State { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool CustomDrawHandled { get; set; }
        public GridCellInfo MergedCell { get; set; }
        public BaseEditViewInfo ViewInfo { get; set; }
    }

    public class GridCellInfoCollection : Collection<GridCellInfo>
    {
    }

    public class GridColumnsInfo : Collection<GridColumnInfoArgs>
    {
        public GridColumnInfoArgs this[GridColumn column]
        {
            get
            {
                foreach (GridColumnInfoArgs info in this)
                {
                    if (info.Column == column)
                        return info;
                }
                return null;
            }
        }

        public int ColumnsCount => Count;
        public GridColumnInfoArgs FirstColumnInfo => Count > 0 ? this[0] : null;
        public GridColumnInfoArgs LastColumnInfo => Count > 0 ? this[Count - 1] : null;
    }

    public class IndentInfo
    {
        public Rectangle Bounds { get; set; }
        public AppearanceObject Appearance { get; set; }
    }

    public class IndentInfoCollection : Collection<IndentInfo>
    {
    }
}
