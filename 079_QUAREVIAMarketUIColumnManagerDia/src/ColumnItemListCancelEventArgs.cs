using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract
{
    /// <summary>
    /// Arguments for an event related to a collection of columns that may be canceled.
    /// </summary>
    /// <remarks>This class provides additional properties to the base <see cref="CancelEventArgs"/> class.</remarks>
    public sealed class ColumnItemListCancelEventArgs : CancelEventArgs
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnItemListCancelEventArgs"/> class.
        /// </summary>
        /// <param name="columns">The columns related to the handling event.</param>
        public ColumnItemListCancelEventArgs(IEnumerable<IColumnItem> columns)
        {
            // A null argument becomes an empty list, so handlers can enumerate Columns without a
            // null check. Only null is replaced: the sequence passed in is kept as given, so a
            // lazy query is evaluated again on each enumeration.
            Columns = columns ?? new List<IColumnItem>();
        }

        #endregion

        #region Interface

        /// <summary>
        /// Gets the columns related to the handling event.
        /// </summary>
        public IEnumerable<IColumnItem> Columns { get; private set; }

        #endregion
    }
}
