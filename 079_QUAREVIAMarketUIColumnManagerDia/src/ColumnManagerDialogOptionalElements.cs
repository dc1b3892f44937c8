using System;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract
{
    /// <summary>
    /// Defines optional UI elements of the dialog.
    /// The flags of this enum combine different hidden elements.
    /// </summary>
    [Flags]
    public enum ColumnManagerDialogOptionalElements
    {
        /// <summary>
        /// All optional UI elements are visible.
        /// </summary>
        None = 0,
        /// <summary>
        /// The 'Linked to' section in the dialog is hidden.
        /// </summary>
        LinkedContext = 1,
        /// <summary>
        /// The left column source panel in the dialog is hidden.
        /// </summary>
        ColumnSource = 1 << 1,
        /// <summary>
        /// The 'Add all' button in the visible columns list is hidden.
        /// </summary>
        AddAllColumns = 1 << 2
    }
}
