using System;
using System.Drawing;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;

namespace QUAREVIA.Market.UI.ColumnManagerDialogContract
{
    /// <summary>
    /// Defines a contract for a Column Manager dialog.
    /// </summary>
    public interface IColumnManagerDialog
    {
        #region Events

        /// <summary>
        /// Event that is raised when requesting a context help, with an argument of the help Id.
        /// </summary>
        event EventHandler<DataEventArgs<int>> ContextHelpRequested;

        /// <summary>
        /// Event that is raised after the dialog is destroyed.
        /// </summary>
        event EventHandler<EventArgs> Destroyed;

        /// <summary>
        /// Event that is raised when columns are to be added to the visible columns list.
        /// </summary>
        event EventHandler<ColumnItemListCancelEventArgs> ColumnsAdditionRequested;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets optional dialog UI elements that are hidden.
        /// </summary>
        ColumnManagerDialogOptionalElements HiddenElements { get; set; }

        /// <summary>
        /// Gets or sets the font size of the dialog.
        /// </summary>
        int FontSize { get; set; }

        /// <summary>
        /// Gets or sets the client area size of the dialog in device-independent pixels.
        /// </summary>
        Size ClientSize { get; set; }

        /// <summary>
        /// Gets or sets the dialog top left coordinate on the desktop in screen coordinates, in Density-independent pixels.
        /// </summary>
        Point Location { get; set; }

        /// <summary>
        /// Gets or sets the appearance style enumeration of the dialog.
        /// </summary>
        QUAREVIAButtonStyle AppearanceStyle { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        void Close();

        /// <summary>
        /// Sets the specified owner for the dialog window as a handle to an object and displays the Column Manager dialog.
        /// </summary>
        /// <param name="owner">The handle to the window object to own the dialog (can be zero value meaning a desktop).</param>
        void Show(IntPtr owner);

        /// <summary>
        /// Sets the dialog window into an active state.
        /// </summary>
        void Activate();

        /// <summary>
        /// Sets the dialog view-model.
        /// </summary>
        /// <param name="model">The view-model instance.</param>
        void SetModel(IColumnManagerDialogModel model);

        /// <summary>
        /// Asks a user whether to continue the operation.
        /// </summary>
        /// <param name="requestMessage">The question message to the user about the performed operation.</param>
        /// <param name="requestTitle">The title of the defined question.</param>
        /// <returns>true if an operation is approved by a user; otherwise, false.</returns>
        bool RequestContinueOperation(string requestMessage, string requestTitle);

        #endregion
    }
}
