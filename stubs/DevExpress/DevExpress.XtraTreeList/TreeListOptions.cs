// Stands in for the DevExpress library: the options and appearances of the tree list.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>How the tree list reacts.</summary>
    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool AllowIndeterminateCheckState { get; set; }
        public bool ShowToolTips { get; set; } = true;
        public bool SmartMouseHover { get; set; } = true;
        public bool AllowCopyToClipboard { get; set; } = true;
        public bool AllowExpandOnDblClick { get; set; } = true;
        public bool CloseEditorOnLostFocus { get; set; } = true;
        public bool DragNodes { get; set; }
        public bool ShowEditorOnMouseUp { get; set; }
    }

    /// <summary>What a column allows.</summary>
    public class TreeListOptionsColumn
    {
        public bool AllowFocus { get; set; } = true;
        public bool AllowEdit { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    /// <summary>Which context menus show.</summary>
    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
    }

    /// <summary>How nodes are selected.</summary>
    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool MultiSelect { get; set; }
        public bool UseIndicatorForSelection { get; set; }
    }

    /// <summary>What the tree list shows.</summary>
    public class TreeListOptionsView
    {
        public bool ShowIndicator { get; set; } = true;
        public bool ShowColumns { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool AutoWidth { get; set; } = true;
        public bool ShowCheckBoxes { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool ExpandButtonCentered { get; set; } = true;
        public bool ShowFocusedFrame { get; set; } = true;
        public bool ShowPreview { get; set; }
        public bool ShowRoot { get; set; } = true;
    }

    /// <summary>How the tree list prints.</summary>
    public class TreeListOptionsPrint
    {
        public bool PrintPreview { get; set; }
        public bool PrintTree { get; set; } = true;
    }

    /// <summary>The appearances of the parts of a tree list.</summary>
    public class TreeListAppearanceCollection
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject TreeLine { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
        public AppearanceObject Preview { get; } = new AppearanceObject();

        /// <summary>Stops change notification until <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate() { }

        /// <summary>Ends a <see cref="BeginUpdate"/>.</summary>
        public void EndUpdate() { }
    }

    /// <summary>What lies under a point of a tree list.</summary>
    public class TreeListHitInfo
    {
        /// <summary>The part hit.</summary>
        public HitInfoType HitInfoType { get; internal set; }

        /// <summary>The node hit, or null.</summary>
        public TreeListNode Node { get; internal set; }

        /// <summary>The column hit, or null.</summary>
        public TreeListColumn Column { get; internal set; }

        /// <summary>The point tested.</summary>
        public Point MousePoint { get; internal set; }

        /// <summary>The bounds of the part hit.</summary>
        public Rectangle Bounds { get; internal set; }
    }

    /// <summary>The selected nodes.</summary>
    public class TreeListMultiSelection : List<TreeListNode>
    {
    }
}
