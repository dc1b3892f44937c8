using System;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource
{
    /// <summary>
    /// Defines the common contact of tree node in the Column Source tree view.
    /// </summary>
    public interface IColumnSourceItem : IDialogItem, IComparable<IColumnSourceItem>
    {
        /// <summary>
        /// Gets the <see cref="Guid"/>  for the column source node.
        /// </summary>
        Guid ItemId { get; }

        /// <summary>
        /// Gets the name of column source node.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the parent tree node.
        /// </summary>
        IColumnSourceItem Parent { get; }
    }
}
