using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using AutomationLib;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.UI.Controls.MessageBox;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.ColumnManager.DialogModel;
using QUAREVIA.Market.Service.ColumnManager.MetaData;
using QUAREVIA.Market.Service.ColumnManager.Properties;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.UI.ColumnManagerDialog;
using QUAREVIA.Market.UI.ColumnManagerDialogContract;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;

namespace QUAREVIA.Market.Service.ColumnManager
{
    /// <summary>
    /// Provides management of columns.
    /// </summary>
    internal sealed class ColumnManager
    {
        #region Public api

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnManager"/>.
        /// </summary>
        /// <param name="aoObjectsFactory">The factory for AO objects.</param>
        /// <param name="preferencesManager">The preferences manager.</param>
        /// <param name="columnProvider">A column provider.</param>
        /// <param name="isSimplifiedMode">True if dialog is in supplified mode.</param>
        public ColumnManager(IAoObjectsFactory aoObjectsFactory, IPreferenceManager preferencesManager, IColumnProvider columnProvider, bool isSimplifiedMode)
        {
            // Arguments are checked here so a null fails at construction rather than on first
            // dialog use.
            _aoObjectsFactory = aoObjectsFactory.EnsureArgumentNotNull("aoObjectsFactory");
            _preferencesManager = new ColumnManagerPreferencesManager(preferencesManager);
            _columnProvider = columnProvider.EnsureArgumentNotNull("columnProvider");
            _isSimplifiedMode = isSimplifiedMode;
        }

        /// <summary>
        /// Shows column manager dialog.
        /// </summary>
        public void ShowDialog()
        {
            // Showing the dialog without an attached window is treated as a usage error; a monitor
            // must call AttachToDialog first.
            QUAREVIAUtils.Verify(_dialogModel.AttachedWindow != null, "Manager does not have attached window.");
            // Captured before getOrCreateDialog, which assigns _dialog and would make this always
            // false afterwards.
            bool firstInit = _dialog == null;
            var dialog = getOrCreateDialog();
            if (firstInit)
            {
                // Only a new dialog is shown with an owner; an existing one is just brought to
                // front.
                var ownerHandle = getDialogOwnerHandle();
                dialog.Show(ownerHandle);
            }
            else
            {
                _dialog.Activate();
            }
        }

        /// <summary>
        /// Shows dialog for saving set of columns to the new template.
        /// </summary>
        /// <param name="owner">An owner, relative to which to show the dialog.</param>
        /// <param name="columnStorage">A column storage.</param>
        public void ShowSaveToTemplateDialog(System.Windows.Forms.IWin32Window owner, IColumnStorage columnStorage)
        {
            // Remembered so the proposed name can be restored if the user clears the text and
            // validation fails.
            string entryText = _columnSourceManager.GenerateNewTemplateName();
            var enteredNameOriginal = entryText;
            // Loops until a valid name is saved or the user cancels; each failed attempt reopens
            // the dialog with the last text.
            while (showSaveToTemplateDialog(owner, ref entryText))
            {
                string errorMessage;
                // Validation may rewrite entryText, hence the ref.
                if (_columnSourceManager.ValidateItemName(ref entryText, null, out errorMessage))
                {
                    _columnSourceManager.SaveToTemplate(entryText, columnStorage);
                    // Opens or activates the column manager so the new template is visible.
                    ShowDialog();
                    break;
                }
                else
                {
                    MessageBox.Show(owner, errorMessage, Resources.WrongTemplateNameDialogHeader, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (string.IsNullOrEmpty(entryText)) // in this case template will be generated, so pass original value
                    {
                        entryText = enteredNameOriginal;
                    }
                }
            }
        }
        
        /// <summary>
        /// Determines whether is it allowable to save set of columns to the new template.
        /// </summary>
        /// <param name="columns">A set of columns that should be validated.</param>
        /// <returns>True, if saving to the new template is allowable.</returns>
        public bool CanSaveToTemplate(IEnumerable<ColumnData> columns)
        {
            return _columnSourceManager.CanSaveToTemplate(columns);
        }

        /// <summary>
        /// Attaches specified column window to the dialog.
        /// </summary>
        /// <param name="columnWindow">The column window.</param>
        public void AttachToDialog(IColumnWindow columnWindow)
        {
            // AttachToDialog replaces any previously attached window; only one window is attached
            // at a time.
            columnWindow.VerifyArgumentNotNull("columnWindow");
            Log.Info("[ColumnManager.AttachToDialog] Attaching window {0}.", columnWindow.Name);
            _dialogModel.AttachedWindow = columnWindow;
        }

        /// <summary>
        /// Detaches specified column window from the dialog.
        /// </summary>
        /// <param name="columnWindow">The column window.</param>
        public void DetachFromDialog(IColumnWindow columnWindow)
        {
            columnWindow.VerifyArgumentNotNull("columnWindow");
            // Detaching a window that is not the attached one is ignored, so a stale window cannot
            // clear a newer attachment.
            if (_dialogModel.AttachedWindow != columnWindow)
            {
                return;
            }
            Log.Info("[ColumnManager.DetachFromDialog] Detaching window {0}.", columnWindow.Name);
            _dialogModel.AttachedWindow = null;
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            Log.Info("[ColumnManager.Start] Column Manager is starting.");
            // Templates are loaded once here; they are written back only when the dialog is
            // destroyed.
            _columnSourceManager = new ColumnSourceManager(_columnProvider, _preferencesManager.LoadTemplates());
            _dialogModel = new ColumnManagerDialogModel(_columnSourceManager);
            Log.Info("[ColumnManager.Start] Column Manager started.");
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            Log.Info("[ColumnManager.Stop] Column Manager is stopping.");
            // Closing the dialog raises Destroyed, which saves settings and templates while the
            // model and source manager still exist, so this must precede their disposal.
            disposeDialog();
            DisposeUtility.Dispose(ref _dialogModel);
            DisposeUtility.Dispose(ref _columnSourceManager);
            Log.Info("[ColumnManager.Stop] Column Manager stopped.");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Falls back to the main window when the application returns no handle or throws.
        /// </summary>
        private IntPtr getDialogOwnerHandle()
        {
            var result = IntPtr.Zero;
            try
            {
                int windowHandle;
                _aoObjectsFactory.GetQuareviaApplication().GetDefaultDlgParent(0, out windowHandle);
                result = (IntPtr)windowHandle;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[ColumnManager.getDialogOwnerHandle]: Handle of owner for Column Manager dialog is not retrieved from AO library.");
            }
            if (result != IntPtr.Zero)
            {
                return result;
            }
            return FormUtil.FindMainWindow();
        }

        /// <summary>
        /// Gets existing dialog or recreates if it is destroyed.
        /// </summary>
        private IColumnManagerDialog getOrCreateDialog()
        {
            if (_dialog != null)
            {
                return _dialog;
            }
            Log.Info("[ColumnManager.getOrCreateDialog] Creating column manager dialog.");
            // A new dialog is created after each destruction; its handlers and preferences are
            // wired on every creation.
            _dialog = new ColumnManagerDialog(_isSimplifiedMode);
            _dialog.SetModel(_dialogModel);
            subscribeToDialog();
            // Must run after subscribeToDialog and after _dialog is set, because it applies saved
            // size, position and font to _dialog.
            subscribeToPreferences();
            return _dialog;
        }

        /// <summary>
        /// Disposes manager's dialog.
        /// </summary>
        private void disposeDialog()
        {
            if (_dialog == null)
            {
                return;
            }
            Log.Info("[VisualParametersManagerBase.disposeDialog] Disposing column manager dialog.");
            _dialog.Close();
        }

        /// <summary>
        /// Subscribes to Column Manager dialog.
        /// </summary>
        private void subscribeToDialog()
        {
            _dialog.ContextHelpRequested += onDialogContextHelpRequested;
            _dialog.Destroyed += onDialogDestroyed;
            _dialog.ColumnsAdditionRequested += onDialogColumnsAdditionRequested;
        }

        /// <summary>
        /// Subscribes to preferences.
        /// </summary>
        private void subscribeToPreferences()
        {
            // The preference consumer is loaded per dialog instance and released in
            // unsubscribeFromPreferences.
            _preferencesManager.SystemWidePreferences.LoadAndSubscribe(string.Empty);
            _preferencesManager.SystemWidePreferences.Updated += onSystemWidePreferencesUpdated;
            _preferencesManager.ApplyDialogSettings(_dialog);
            _preferencesManager.ApplySystemWideSettings(_dialog);
        }

        /// <summary>
        /// Unsubscribes from preferences.
        /// </summary>
        private void unsubscribeFromPreferences()
        {
            // Mirrors subscribeToPreferences so repeated dialog creation does not stack handlers.
            _preferencesManager.SystemWidePreferences.Updated -= onSystemWidePreferencesUpdated;
            _preferencesManager.SystemWidePreferences.Unsubscribe();
        }

        /// <summary>
        /// SystemWide preferences updated event handler.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        private void onSystemWidePreferencesUpdated(object sender, EventArgs e)
        {
            _preferencesManager.ApplySystemWideSettings(_dialog);
        }

        /// <summary>
        /// Unsubscribes from Column Manager dialog.
        /// </summary>
        private void unsubscribeFromDialog()
        {
            if (_dialog == null)
            {
                return;
            }
            _dialog.ContextHelpRequested -= onDialogContextHelpRequested;
            _dialog.Destroyed -= onDialogDestroyed;
            _dialog.ColumnsAdditionRequested -= onDialogColumnsAdditionRequested;
        }

        /// <summary>
        /// Requests displaying of user manual, related to Column Manager.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        private void onDialogContextHelpRequested(object sender, DataEventArgs<int> e)
        {
            try
            {
                _aoObjectsFactory.GetQuareviaApplication().LaunchHelp(e.Data);
            }
            catch (COMException ex)
            {
                Log.Error(ex, "[ColumnManager.onDialogContextHelpRequested] Failed to launch help.");
            }
        }

        /// <summary>
        /// The event handler for the Column Manager dialog destroyed event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Additional event data.</param>
        private void onDialogDestroyed(object sender, EventArgs e)
        {
            Log.Info("[ColumnManager.onDialogDestroyed] Dialog is destroying.");
            // Settings are read from the dialog before _dialog is cleared at the end of this
            // handler.
            _preferencesManager.SaveDialogSettings(_dialog);
            _preferencesManager.SaveTemplates(_columnSourceManager.GetTemplates());
            unsubscribeFromPreferences();
            unsubscribeFromDialog();
            _dialogModel.ResetData();
            // Nulling the field lets the next ShowDialog create and show a fresh dialog.
            _dialog = null;
        }

        /// <summary>
        /// Handles request for insertion of specified columns.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void onDialogColumnsAdditionRequested(object sender, ColumnItemListCancelEventArgs e)
        {
            bool insertionAccepted = isAdditionOfColumnsAccepted(e.Columns);
            // Cancel tells the dialog the addition was refused so it does not proceed.
            e.Cancel = !insertionAccepted;
            if (insertionAccepted)
            {
                _dialogModel.AddColumnsToAttachedWindow(e.Columns);
            }
        }

        /// <summary>
        /// Shows two type of dialogs:
        /// <br>- Simple dialog if Save to Template window is not opened.</br>
        /// <br>- Full dialog if Save to Template window is opened.</br>
        /// </summary>
        /// <param name="owner">An owner, relative to which to show the dialog.</param>
        /// <param name="entryText">The name entered in a text box. We should show it in a dialog.</param>
        private bool showSaveToTemplateDialog(System.Windows.Forms.IWin32Window owner, ref string entryText)
        {
            SaveToTemplateDialog newSaveToTemplateDialog = new SaveToTemplateDialog();
            var dialogResult = newSaveToTemplateDialog.Show(entryText, owner);

            // Clicking the link opens the application's Save Page As dialog and ends the
            // save-to-template loop without saving.
            if (newSaveToTemplateDialog.IsOpenSavePageAsDialogLinkClicked)
            {
                ICQGApplication quareviaApplication = _aoObjectsFactory.GetQuareviaApplication();
                QUAREVIAUtils.VerifyNotNull(quareviaApplication, "ICQGApplication is null.");
                quareviaApplication.LaunchSavePageAsDialog();
                return false;
            }
            // Hands the typed text back even on cancel; the caller only uses it when this returns
            // true.
            entryText = newSaveToTemplateDialog.TemplateName;
            return dialogResult == DialogResult.OK;
        }

        /// <summary>
        /// Determines whether addition of specified columns is allowable.
        /// </summary>
        /// <param name="columns">A set of columns.</param>
        /// <returns>True, if addition is allowable.</returns>
        private bool isAdditionOfColumnsAccepted(IEnumerable<IColumnItem> columns)
        {
            // Up to 15 columns are added without asking; 16 or more prompt the user.
            var count = columns.GetCount();
            if (count <= MAXIMUM_NUMBER_OF_COLUMNS_ADDED_AT_ONCE)
            {
                return true;
            }
            // The count fills {0} and the newline fills {1} in the resource message.
            var message = string.Format(Resources.RequestToContinueAddColumnsMessageFormat, count, Environment.NewLine);
            return _dialog.RequestContinueOperation(message, Resources.RequestContinueAddColumnsTitle);
        }
        #endregion

        #region Private data

        private const int MAXIMUM_NUMBER_OF_COLUMNS_ADDED_AT_ONCE = 15;
        private readonly IAoObjectsFactory _aoObjectsFactory;
        private readonly ColumnManagerPreferencesManager _preferencesManager;
        private IColumnProvider _columnProvider;
        private ColumnSourceManager _columnSourceManager;
        private ColumnManagerDialogModel _dialogModel;
        private IColumnManagerDialog _dialog;
        private readonly bool _isSimplifiedMode;

        #endregion
    }
}
