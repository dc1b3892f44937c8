using System;
using System.Collections.Generic;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource
{
    /// <summary>
    /// Defines contract to handle how the ColumnSource tree items are created and their edition is supported.
    /// This handler also determines how each tree node can respond to mouse interaction.
    /// </summary>
    public interface IColumnSourceManager
    {
        #region Events

        /// <summary>
        /// Occurs when <see cref="AreSourcesReady"/> has changed.
        /// </summary>
        event EventHandler<EventArgs> AreSourcesReadyChanged;

        /// <summary>
        /// Occurs when <see cref="SourceItems"/> has changed.
        /// </summary>
        event EventHandler<EventArgs> SourceItemsChanged;

        /// <summary>
        /// Occurs when the 'show question message' is requested.
        /// </summary>
        event EventHandler<ShowQuestionEventArgs> ShowQuestionRequested;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether a source manager is ready, true or false respectively.
        /// </summary>
        bool AreSourcesReady { get; }

        /// <summary>
        /// Gets a value indicating whether a source manager has any selected source item.
        /// </summary>
        bool HasSelectedSource { get; }

        /// <summary>
        /// Gets a collection if available source items..
        /// </summary>
        IEnumerable<IColumnSourceItem> SourceItems { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the flags describing what to do with the source item.
        /// </summary>
        /// <param name="sourceItem">The source item to get flags for it.</param>
        DialogItemEditorFlags GetItemEditorFlags(IColumnSourceItem sourceItem);

        /// <summary>
        /// Determines whether the source manager (or owner, tree root) contains the source item.
        /// </summary>
        /// <param name="sourceItem">A source item instance to check.</param>
        bool ContainsItem(IColumnSourceItem sourceItem);

        /// <summary>
        /// Sets an item's checked status.
        /// </summary>
        /// <param name="sourceItem">The source item.</param>
        /// <param name="isChecked">Is there a check mark.</param>
        void SetCheckedState(IColumnSourceItem sourceItem, bool isChecked);

        /// <summary>
        /// Adds a source item to a source manager checked items.
        /// </summary>
        /// <param name="sourceItem">The source item to check its selection.</param>
        void AddToCheckedItems(IColumnSourceItem sourceItem);

        /// <summary>
        /// Attempts to remove a source item from the source manager.
        /// </summary>
        /// <param name="sourceItem">The source item to remove.</param>
        bool TryRemove(IColumnSourceItem sourceItem);

        /// <summary>
        /// Rename the source manager who owns the item.
        /// </summary>
        /// <param name="sourceItem">The item to rename.</param>
        /// <param name="name">The name of a new item.</param>
        void Rename(IColumnSourceItem sourceItem, string name);

        /// <summary>
        /// Validates an item name before its changing.
        /// </summary>
        /// <param name="proposedName">The name that has been chosen.</param>
        /// <param name="sourceItem">The source item to validate it.</param>
        /// <param name="errorMessage">The error message</param>
        bool ValidateItemName(ref string proposedName, IColumnSourceItem sourceItem, out string errorMessage);
        #endregion
    }
}
