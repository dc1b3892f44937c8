using System;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract
{
    /// <summary>
    /// The view model contract for the Column manager UI dialog.
    /// </summary>
    public interface IColumnManagerDialogModel
    {
        #region Events

        /// <summary>
        /// Occurs when a context help identifier has changed.
        /// </summary>
        event EventHandler<EventArgs> AttachedContextInfoChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the context help identifier or null value if it is not specified.
        /// </summary>
        int? ContextHelpId { get; }

        /// <summary>
        /// Gets the new or edited columns source manager.
        /// </summary>
        IColumnSourceManager ColumnSourceManager { get; }

        /// <summary>
        /// Gets the view model that handles columns which the source provides in the dialog.
        /// </summary>
        IColumnSelector ColumnSelector { get; }

        /// <summary>
        /// Gets a value indicating whether the dialog has an attached context, true or false respectively.
        /// </summary>
        bool HasAttachedContext { get; }

        /// <summary>
        /// Gets the attached context name if specified, or a default context name.
        /// </summary>
        string AttachedContextName { get; }

        #endregion
    }
}
