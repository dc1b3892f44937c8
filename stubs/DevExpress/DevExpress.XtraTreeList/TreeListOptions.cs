// Stands in for the DevExpress library: the options of the tree list.
using System;
using System.Collections.Generic;

namespace DevExpress.XtraTreeList
{
    /// <summary>A set of options that tells its tree list when one changes.</summary>
    public abstract class TreeListOptionsBase
    {
        private readonly Dictionary<string, bool> _values = new Dictionary<string, bool>();

        /// <summary>Raised when an option changes.</summary>
        internal event EventHandler Changed;

        /// <summary>The value of an option, or its default when never set.</summary>
        protected bool Get(string name, bool defaultValue)
        {
            bool value;
            return _values.TryGetValue(name, out value) ? value : defaultValue;
        }

        /// <summary>Sets an option and tells the tree list.</summary>
        protected void Set(string name, bool value)
        {
            bool old;
            if (_values.TryGetValue(name, out old) && old == value)
                return;
            _values[name] = value;
            // The event carries EventArgs.Empty in this stub, so a handler learns neither which
            // option changed nor its old and new value, unlike DevExpress, whose options raise
            // Changed with the option's name and both values.
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>How the tree list reacts.</summary>
    public class TreeListOptionsBehavior : TreeListOptionsBase
    {
        public bool Editable { get => Get("Editable", true); set => Set("Editable", value); }
        /// <summary>
        /// A plain auto-property, like every option here declared with get and set only, so setting
        /// it raises no Changed in this stub, unlike DevExpress, where setting any option to a new
        /// value raises Changed.
        /// </summary>
        public bool AllowIndeterminateCheckState { get; set; }
        public bool ShowToolTips { get => Get("ShowToolTips", true); set => Set("ShowToolTips", value); }
        public bool SmartMouseHover { get => Get("SmartMouseHover", true); set => Set("SmartMouseHover", value); }
        public bool AllowCopyToClipboard { get => Get("AllowCopyToClipboard", true); set => Set("AllowCopyToClipboard", value); }
        public bool AllowExpandOnDblClick { get => Get("AllowExpandOnDblClick", true); set => Set("AllowExpandOnDblClick", value); }
        public bool CloseEditorOnLostFocus { get => Get("CloseEditorOnLostFocus", true); set => Set("CloseEditorOnLostFocus", value); }
        public bool DragNodes { get; set; }
        public bool ShowEditorOnMouseUp { get; set; }
    }

    /// <summary>What a column allows.</summary>
    public class TreeListOptionsColumn : TreeListOptionsBase
    {
        public bool AllowFocus { get => Get("AllowFocus", true); set => Set("AllowFocus", value); }
        public bool AllowEdit { get => Get("AllowEdit", true); set => Set("AllowEdit", value); }
        public bool AllowMove { get => Get("AllowMove", true); set => Set("AllowMove", value); }
        public bool AllowMoveToCustomizationForm { get => Get("AllowMoveToCustomizationForm", true); set => Set("AllowMoveToCustomizationForm", value); }
        public bool AllowSort { get => Get("AllowSort", true); set => Set("AllowSort", value); }
    }

    /// <summary>Which context menus show.</summary>
    public class TreeListOptionsMenu : TreeListOptionsBase
    {
        public bool EnableColumnMenu { get => Get("EnableColumnMenu", true); set => Set("EnableColumnMenu", value); }
        public bool EnableFooterMenu { get => Get("EnableFooterMenu", true); set => Set("EnableFooterMenu", value); }
    }

    /// <summary>How nodes are selected.</summary>
    public class TreeListOptionsSelection : TreeListOptionsBase
    {
        public bool EnableAppearanceFocusedCell { get => Get("EnableAppearanceFocusedCell", true); set => Set("EnableAppearanceFocusedCell", value); }
        public bool EnableAppearanceFocusedRow { get => Get("EnableAppearanceFocusedRow", true); set => Set("EnableAppearanceFocusedRow", value); }
        public bool MultiSelect { get; set; }
        public bool UseIndicatorForSelection { get; set; }
    }

    /// <summary>What the tree list shows.</summary>
    public class TreeListOptionsView : TreeListOptionsBase
    {
        public bool ShowIndicator { get => Get("ShowIndicator", true); set => Set("ShowIndicator", value); }
        public bool ShowColumns { get => Get("ShowColumns", true); set => Set("ShowColumns", value); }
        public bool ShowHorzLines { get => Get("ShowHorzLines", true); set => Set("ShowHorzLines", value); }
        public bool ShowVertLines { get => Get("ShowVertLines", true); set => Set("ShowVertLines", value); }
        public bool AutoWidth { get => Get("AutoWidth", true); set => Set("AutoWidth", value); }
        public bool ShowCheckBoxes { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool ExpandButtonCentered { get => Get("ExpandButtonCentered", true); set => Set("ExpandButtonCentered", value); }
        public bool ShowFocusedFrame { get => Get("ShowFocusedFrame", true); set => Set("ShowFocusedFrame", value); }
        public bool ShowPreview { get; set; }
        public bool ShowRoot { get => Get("ShowRoot", true); set => Set("ShowRoot", value); }
    }

    /// <summary>How the tree list prints.</summary>
    public class TreeListOptionsPrint : TreeListOptionsBase
    {
        public bool UsePrintStyles { get => Get("UsePrintStyles", false); set => Set("UsePrintStyles", value); }
    }
}
