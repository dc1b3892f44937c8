using System;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem
{
    /// <summary>
    /// Defines the possible states that the node in columns manager source can be in.
    /// </summary>
    [Flags]
    public enum DialogItemStateFlags
    {
        /// <summary>
        /// No state is set for node.
        /// </summary>
        None = 0,
        /// <summary>
        /// Node is visible.
        /// </summary>
        Visible = 1,
        /// <summary>
        /// Node is enabled.
        /// </summary>
        Enabled = 1 << 1,
        /// <summary>
        /// Node is checked.
        /// </summary>
        Checked = 1 << 2,
        /// <summary>
        /// Node is highlighted.
        /// </summary>
        Highlighted = 1 << 3
    }

    /// <summary>
    /// Defines the possible flags a node in columns manager can have.
    /// </summary>
    public interface IDialogItem
    {
        /// <summary>
        /// Gets the state of node.
        /// </summary>
        DialogItemStateFlags State { get; }
    }
}
