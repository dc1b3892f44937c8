using System;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem
{
    /// <summary>
    /// Defines the possible flags a node may have that concern editing a node.
    /// </summary>
    [Flags]
    public enum DialogItemEditorFlags
    {
        /// <summary>
        /// No editor flag is set
        /// </summary>
        None = 0,
        /// <summary>
        /// Node is editable.
        /// </summary>
        Editable = 1,
        /// <summary>
        /// Node is removeable.
        /// </summary>
        Removable = 1 << 1,
        /// <summary>
        /// Node is selectable.
        /// </summary>
        Selectable = 1 << 2,
        /// <summary>
        /// Node is only singly selectable.
        /// </summary>
        SingleSelectable = (1 << 3) | Selectable,
        /// <summary>
        /// Node is only multiple selectable.
        /// </summary>
        MultiSelectable = (1 << 4) | Selectable
    }
}
