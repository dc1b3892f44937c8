using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Collections;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector
{
    /// <summary>
    /// Defines contract to performing a filtering by name on existing column.
    /// </summary>
    public interface IColumnSelector
    {
        #region Events

        /// <summary>
        /// Occurs when a <see cref="NoColumnItemsMessage"/> has changed.
        /// </summary>
        event EventHandler<EventArgs> NoColumnItemsMessageChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a collection of filtered column items or empty collection if <see cref="NoColumnItemsMessage"/> is not empty.
        /// </summary>
        IReadOnlyCollectionEx<IColumnItem> ColumnItems { get; }

        /// <summary>
        /// Gets a message that should be displayed to the user if there are no any column items.
        /// </summary>
        /// <remarks>There may be many such messages depending on cause.
        /// For example:
        /// 1) In Live mode, we have a message during loading data from online channel, others can be about missing data.</remarks>
        string NoColumnItemsMessage { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Applies the filter for column items.
        /// </summary>
        /// <param name="filterString">The string to use as columns filter.</param>
        void ApplyFilter(string filterString);

        /// <summary>
        /// Gets the words of the currently applied filter.
        /// </summary>
        IList<string> GetAppliedFilterWords();
        #endregion
    }
}
