// Stands in for the DevExpress library: the enumerations of the tree list.
namespace DevExpress.XtraTreeList
{
    /// <summary>Parts of a tree list a point can hit.</summary>
    public enum HitInfoType
    {
        None, Empty, Cell, Button, Column, ColumnEdge, BehindColumn, StateImage, SelectImage, RowFooter, RowIndicatorEdge, Row,
        RowIndicator, RowIndent, RowPreview, NodeCheckBox, ColumnPanel
    }

    /// <summary>Where a dragged node goes relative to the node under the mouse.</summary>
    public enum DragInsertDirection { None, DragAfter, DragBefore, DragInto }

    /// <summary>What the tree list is doing.</summary>
    public enum TreeListState { Regular, Focused, Editing, ColumnSizing, NodeDragging }

    /// <summary>When cell buttons show.</summary>
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
}
