// Stands in for the DevExpress library: the event data of the tree list.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>Data of an event about a node.</summary>
    public class NodeEventArgs : EventArgs
    {
        /// <summary>Creates the data for a node.</summary>
        public NodeEventArgs(TreeListNode node) { Node = node; }

        /// <summary>The node.</summary>
        public TreeListNode Node { get; }
    }

    /// <summary>Handles an event about a node.</summary>
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    /// <summary>A node's check state is about to change.</summary>
    public class CheckNodeEventArgs : NodeEventArgs
    {
        /// <summary>Creates the data for a node and its old and new states.</summary>
        public CheckNodeEventArgs(TreeListNode node, CheckState prevState, CheckState state)
            : base(node)
        {
            PrevState = prevState;
            State = state;
        }

        /// <summary>The state before.</summary>
        public CheckState PrevState { get; }

        /// <summary>The new state; a handler may change it.</summary>
        public CheckState State { get; set; }

        /// <summary>Whether the change is refused.</summary>
        public bool CanCheck { get; set; } = true;
    }

    /// <summary>A cell's value changed.</summary>
    public class CellValueChangedEventArgs : NodeEventArgs
    {
        /// <summary>Creates the data for a cell.</summary>
        public CellValueChangedEventArgs(TreeListColumn column, TreeListNode node, object value)
            : base(node)
        {
            Column = column;
            Value = value;
        }

        /// <summary>The cell's column.</summary>
        public TreeListColumn Column { get; }

        /// <summary>The new value.</summary>
        public object Value { get; }
    }

    /// <summary>Handles a cell value change.</summary>
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>The focused column changed.</summary>
    public class FocusedColumnChangedEventArgs : EventArgs
    {
        /// <summary>Creates the data for the new and old columns.</summary>
        public FocusedColumnChangedEventArgs(TreeListColumn column, TreeListColumn oldColumn)
        {
            Column = column;
            OldColumn = oldColumn;
        }

        /// <summary>The new focused column.</summary>
        public TreeListColumn Column { get; }

        /// <summary>The column focused before.</summary>
        public TreeListColumn OldColumn { get; }
    }

    /// <summary>Handles a focused column change.</summary>
    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

    /// <summary>Asks for the image shown while a node is dragged.</summary>
    public class CalcNodeDragImageIndexEventArgs : NodeEventArgs
    {
        /// <summary>Creates the data for a node.</summary>
        public CalcNodeDragImageIndexEventArgs(TreeListNode node) : base(node) { }

        /// <summary>The image's index; -1 for none.</summary>
        public int ImageIndex { get; set; } = -1;
    }

    /// <summary>Handles the drag image request.</summary>
    public delegate void CalcNodeDragImageIndexEventHandler(object sender, CalcNodeDragImageIndexEventArgs e);

    /// <summary>Data of a custom draw event.</summary>
    public class CustomDrawEventArgs : EventArgs
    {
        /// <summary>Creates the data for a cache and bounds.</summary>
        public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance)
        {
            Cache = cache;
            Bounds = bounds;
            Appearance = appearance;
        }

        /// <summary>The cache of the paint pass.</summary>
        public GraphicsCache Cache { get; }

        /// <summary>The Graphics painted on.</summary>
        public Graphics Graphics => Cache.Graphics;

        /// <summary>The bounds of what is drawn.</summary>
        public Rectangle Bounds { get; }

        /// <summary>The appearance it is drawn with.</summary>
        public AppearanceObject Appearance { get; }

        /// <summary>Whether a handler drew it, so that the default drawing is skipped.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>A column header is drawn.</summary>
    public class CustomDrawColumnHeaderEventArgs : CustomDrawEventArgs
    {
        /// <summary>Creates the data for a column header.</summary>
        public CustomDrawColumnHeaderEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListColumn column, Rectangle captionRect, string caption)
            : base(cache, bounds, appearance)
        {
            Column = column;
            CaptionRect = captionRect;
            Caption = caption;
        }

        /// <summary>The column, or null for the empty header area.</summary>
        public TreeListColumn Column { get; }

        /// <summary>Where the caption is drawn.</summary>
        public Rectangle CaptionRect { get; }

        /// <summary>The caption drawn.</summary>
        public string Caption { get; set; }
    }

    /// <summary>Handles a column header draw.</summary>
    public delegate void CustomDrawColumnHeaderEventHandler(object sender, CustomDrawColumnHeaderEventArgs e);

    /// <summary>A cell is drawn.</summary>
    public class CustomDrawNodeCellEventArgs : CustomDrawEventArgs
    {
        /// <summary>Creates the data for a cell.</summary>
        public CustomDrawNodeCellEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node, TreeListColumn column, BaseEditViewInfo editViewInfo, object cellValue, string cellText)
            : base(cache, bounds, appearance)
        {
            Node = node;
            Column = column;
            EditViewInfo = editViewInfo;
            CellValue = cellValue;
            CellText = cellText;
        }

        /// <summary>The node.</summary>
        public TreeListNode Node { get; }

        /// <summary>The column.</summary>
        public TreeListColumn Column { get; }

        /// <summary>The layout of the cell's editor.</summary>
        public BaseEditViewInfo EditViewInfo { get; }

        /// <summary>The cell's value.</summary>
        public object CellValue { get; }

        /// <summary>The text drawn.</summary>
        public string CellText { get; set; }
    }

    /// <summary>Handles a cell draw.</summary>
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    /// <summary>A node's check box is drawn.</summary>
    public class CustomDrawNodeCheckBoxEventArgs : CustomDrawEventArgs
    {
        /// <summary>Creates the data for a node's check box.</summary>
        public CustomDrawNodeCheckBoxEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node)
            : base(cache, bounds, appearance)
        {
            Node = node;
        }

        /// <summary>The node.</summary>
        public TreeListNode Node { get; }
    }

    /// <summary>A node's preview is drawn.</summary>
    public class CustomDrawNodePreviewEventArgs : CustomDrawEventArgs
    {
        /// <summary>Creates the data for a node's preview.</summary>
        public CustomDrawNodePreviewEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node)
            : base(cache, bounds, appearance)
        {
            Node = node;
        }

        /// <summary>The node.</summary>
        public TreeListNode Node { get; }
    }

    /// <summary>Handles a preview draw.</summary>
    public delegate void CustomDrawNodePreviewEventHandler(object sender, CustomDrawNodePreviewEventArgs e);

    /// <summary>Asks which editor a cell uses.</summary>
    public class GetCustomNodeCellEditEventArgs : NodeEventArgs
    {
        /// <summary>Creates the data for a cell.</summary>
        public GetCustomNodeCellEditEventArgs(TreeListColumn column, TreeListNode node, RepositoryItem repositoryItem)
            : base(node)
        {
            Column = column;
            RepositoryItem = repositoryItem;
        }

        /// <summary>The column.</summary>
        public TreeListColumn Column { get; }

        /// <summary>The editor settings used; a handler may replace them.</summary>
        public RepositoryItem RepositoryItem { get; set; }
    }

    /// <summary>Handles the cell editor request.</summary>
    public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);

    /// <summary>Asks for a cell's appearance.</summary>
    public class GetCustomNodeCellStyleEventArgs : NodeEventArgs
    {
        /// <summary>Creates the data for a cell.</summary>
        public GetCustomNodeCellStyleEventArgs(TreeListColumn column, TreeListNode node, AppearanceObject appearance)
            : base(node)
        {
            Column = column;
            Appearance = appearance;
        }

        /// <summary>The column.</summary>
        public TreeListColumn Column { get; }

        /// <summary>The appearance the cell is drawn with; a handler changes it.</summary>
        public AppearanceObject Appearance { get; }
    }

    /// <summary>Handles the cell style request.</summary>
    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    /// <summary>The focused node changed.</summary>
    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        /// <summary>Creates the data for the new and old nodes.</summary>
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node)
            : base(node)
        {
            OldNode = oldNode;
        }

        /// <summary>The node focused before.</summary>
        public TreeListNode OldNode { get; }
    }

    /// <summary>Handles a focused node change.</summary>
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    /// <summary>Asks for the height of a node's preview.</summary>
    public class NodePreviewHeightEventArgs : NodeEventArgs
    {
        /// <summary>Creates the data for a node and the preview height the tree list would use.</summary>
        public NodePreviewHeightEventArgs(TreeListNode node, int previewHeight)
            : base(node)
        {
            PreviewHeight = previewHeight;
        }

        /// <summary>The preview's height in pixels; a handler may change it, 0 hides the preview.</summary>
        public int PreviewHeight { get; set; }
    }

    /// <summary>Handles the preview height request.</summary>
    public delegate void NodePreviewHeightEventHandler(object sender, NodePreviewHeightEventArgs e);
}
