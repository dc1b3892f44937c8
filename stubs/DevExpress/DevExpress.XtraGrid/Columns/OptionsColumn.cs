// Stands in for the DevExpress grid: what a column allows.
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>What a column allows: editing, focus, sizing, sorting and tab stops.</summary>
    public class OptionsColumn
    {
        private readonly GridColumn _column;
        private bool _allowEdit = true;
        private bool _readOnly;

        internal OptionsColumn(GridColumn column)
        {
            _column = column;
        }

        /// <summary>Whether the cells can be edited.</summary>
        public bool AllowEdit { get => _allowEdit; set { _allowEdit = value; _column.View?.LayoutChanged(); } }

        /// <summary>Whether the cells can get the focus.</summary>
        public bool AllowFocus { get; set; } = true;

        /// <summary>Whether the user can size the column.</summary>
        public bool AllowSize { get; set; } = true;

        /// <summary>Whether the user can hide and show the column.</summary>
        public bool AllowShowHide { get; set; } = true;

        /// <summary>Whether the width stays as set when the view stretches its columns to its width.</summary>
        public bool FixedWidth { get; set; }

        /// <summary>Whether the editor opens but keeps the value.</summary>
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; _column.View?.LayoutChanged(); } }

        /// <summary>Whether the customization form lists the column.</summary>
        public bool ShowInCustomizationForm { get; set; } = true;

        /// <summary>Whether Tab stops at the column.</summary>
        public bool TabStop { get; set; } = true;

        /// <summary>Whether clicking the header sorts; Default follows the view.</summary>
        public DefaultBoolean AllowSort { get; set; }
    }
}
