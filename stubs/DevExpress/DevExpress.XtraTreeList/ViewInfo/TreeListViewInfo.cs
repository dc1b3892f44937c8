// Stands in for the DevExpress library: the layout of a tree list.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>The layout of a tree list: rows, columns and rectangles.</summary>
    public class TreeListViewInfo
    {
        public GraphicsInfo GInfo { get; } = new GraphicsInfo();
        public RowsInfo RowsInfo { get; } = new RowsInfo();
        public ColumnsInfo ColumnsInfo { get; } = new ColumnsInfo();
        public ViewRects ViewRects { get; } = new ViewRects();
        public Size BorderSize { get; internal set; }

        /// <summary>The row under a point, or null.</summary>
        public RowInfo GetRowInfoByPoint(Point p)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>A Graphics lent for measuring outside painting.</summary>
    public class GraphicsInfo
    {
        /// <summary>Takes a Graphics; null creates one.</summary>
        public void AddGraphics(Graphics g)
        {
            throw new NotImplementedException();
        }

        /// <summary>Releases the Graphics taken.</summary>
        public void ReleaseGraphics()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>The rectangles of a tree list.</summary>
    public class ViewRects
    {
        public Rectangle Client { get; internal set; }
        public Rectangle Rows { get; internal set; }
        public Rectangle ColumnPanel { get; internal set; }
    }

    /// <summary>The layout of one row.</summary>
    public class RowInfo
    {
        public TreeListNode Node { get; internal set; }
        public Rectangle Bounds { get; internal set; }
        public List<CellInfo> Cells { get; } = new List<CellInfo>();
    }

    /// <summary>The layout of one cell.</summary>
    public class CellInfo
    {
        public TreeListColumn Column { get; internal set; }
        public Rectangle Bounds { get; internal set; }
        public BaseEditViewInfo EditorViewInfo { get; internal set; }
    }

    /// <summary>The layout of one column header.</summary>
    public class ColumnInfo
    {
        public TreeListColumn Column { get; internal set; }
        public Rectangle Bounds { get; internal set; }
    }

    /// <summary>The laid out rows, by node.</summary>
    public class RowsInfo : List<RowInfo>
    {
        /// <summary>The row of a node, or null.</summary>
        public RowInfo this[TreeListNode node] => Find(r => r.Node == node);
    }

    /// <summary>The laid out column headers, by column.</summary>
    public class ColumnsInfo : List<ColumnInfo>
    {
        /// <summary>The header of a column, or null.</summary>
        public ColumnInfo this[TreeListColumn column] => Find(c => c.Column == column);
    }
}
