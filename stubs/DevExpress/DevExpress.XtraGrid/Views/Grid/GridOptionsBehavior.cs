// Stands in for the DevExpress grid: the behaviour options of a grid view.
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Whether a grid view edits, makes its own columns and copies headers, and when its editor opens.</summary>
    public class GridOptionsBehavior
    {
        /// <summary>Whether cells may be edited.</summary>
        public bool Editable { get; set; } = true;

        /// <summary>Whether the view makes a column for each field of a data source when it has none.</summary>
        public bool AutoPopulateColumns { get; set; } = true;

        /// <summary>Whether copying to the clipboard puts the column captions first.</summary>
        public bool CopyToClipboardWithColumnHeaders { get; set; } = true;

        /// <summary>Whether a row moves to its sorted place as soon as a value of it changes.</summary>
        public bool ImmediateUpdateRowPosition { get; set; } = true;

        /// <summary>When a click opens the in-place editor: Default and MouseDown on the press, MouseUp and Click on the release.</summary>
        public EditorShowMode EditorShowMode { get; set; }
    }
}
