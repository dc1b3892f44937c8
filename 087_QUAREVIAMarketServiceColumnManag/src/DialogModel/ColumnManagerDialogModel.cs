using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManager.Properties;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.UI.ColumnManagerDialogContract;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem;

namespace QUAREVIA.Market.Service.ColumnManager.DialogModel
{
    /// <summary>
    /// Implements <see cref="IColumnManagerDialogModel"/> to be used by the
    /// Column Manager dialog.
    /// </summary>
    internal sealed class ColumnManagerDialogModel : IColumnManagerDialogModel, IDisposable
    {
        private const int HELP_ID = 36522;
        private ColumnSourceManager _columnSourceManager;
        private readonly ColumnSelector _columnSelector;
        private IColumnWindow _attachedWindow;
        private IEditableColumnStorage _attachedWindowContext;
        private IColumnEnablementProvider _enablementProvider;

        /// <summary>
        /// Initializes new instance of <see cref="ColumnManagerDialogModel"/>.
        /// </summary>
        /// <param name="columnSourceManager">The Column Source Manager.
        /// Cannot be null.
        /// </param>
        /// <exception cref="ArgumentNullException">Thrown if one of the
        /// arguments is null.</exception>
        public ColumnManagerDialogModel(ColumnSourceManager columnSourceManager)
        {
            _columnSourceManager =
                QUAREVIAUtils.EnsureArgumentNotNull(columnSourceManager, "columnSourceManager");
            _columnSelector = new ColumnSelector();
            // The message is set before subscribing so the dialog shows the loading text while
            // sources are still loading.
            updateNoColumnItemsMessage();
            initializeSourceManager();
            updateColumnSelector();
        }

        #region Public properties
        /// <summary>
        /// The custom columns window interface giving access to the window
        /// name, current editing context, command entry functionality.
        /// </summary>
        /// <remarks>No linked column window when <c>null</c>.</remarks>
        public IColumnWindow AttachedWindow
        {
            get { return _attachedWindow; }
            set
            {
                // Skips resubscribing and raising the change event when the same window is
                // assigned again.
                if (ReferenceEquals(_attachedWindow, value))
                    return;
                initializeAttachedWindow(value);
                // Context info is raised before refreshing the selector so the dialog header
                // reflects the new window first.
                raiseAttachedContextInfoChanged();
                updateColumnSelector();
            }
        }
        #endregion Public properties

        #region Other public functionality
        /// <summary>
        /// Gets raised when AttachedContextName property value gets changed.
        /// </summary>
        public event EventHandler<EventArgs> AttachedContextInfoChanged;

        /// <summary>
        /// The context help ID.
        /// </summary>
        int? IColumnManagerDialogModel.ContextHelpId
        {
            get { return HELP_ID; }
        }

        /// <summary>
        /// The Column Source Manager providing columns hierarchy.
        /// </summary>
        IColumnSourceManager IColumnManagerDialogModel.ColumnSourceManager
        {
            get { return _columnSourceManager; }
        }

        /// <summary>
        /// The Column Selector based on filtering and unsorted.
        /// </summary>
        IColumnSelector IColumnManagerDialogModel.ColumnSelector
        {
            get { return _columnSelector; }
        }

        /// <summary>
        /// <c>True</c> when both attached window and context are set.
        /// </summary>
        public bool HasAttachedContext
        {
            get { return AttachedWindow != null && _attachedWindowContext != null; }
        }

        /// <summary>
        /// The name of the columns context for dialog choices.
        /// </summary>
        public string AttachedContextName
        {
            get
            {
                if (!HasAttachedContext)
                {
                    return string.Format(Resources.NoneContextMessage, _columnSourceManager.Name);
                }
                if (string.IsNullOrEmpty(_attachedWindowContext.Name))
                {
                    return _attachedWindow.Name;
                }
                return string.Format("{0}: {1}", _attachedWindow.Name, _attachedWindowContext.Name);
            }
        }

        /// <summary>
        /// Releases all resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose does not detach the window first; it refreshes and notifies, then
            // unsubscribes from window, context, enablement and sources. After it,
            // _columnSourceManager is null, so other members must not be called.
            updateColumnSelector();
            raiseAttachedContextInfoChanged();
            initializeAttachedWindow(null);
            initializeEnablementProvider(null);
            releaseSourceManager();
        }

        /// <summary>
        /// Adds a collection of selected entities to the currently attached
        /// window.
        /// </summary>
        /// <param name="columnItems">The collection of the entities to be
        /// added.</param>
        public void AddColumnsToAttachedWindow(IEnumerable<IColumnItem> columnItems)
        {
            // Throws when no window or no active tab is attached; callers check HasAttachedContext
            // first.
            QUAREVIAUtils.Verify(HasAttachedContext, "Cannot add columns when there is no context attached.");
            List<ColumnData> columnDataList = new List<ColumnData>();
            foreach (IColumnItem _columnItem in columnItems)
            {
                // Only type, visual parameters and custom name are copied into the new column
                // data.
                columnDataList.Add(new ColumnData(_columnItem.TypeId, _columnItem.VisualParameters, _columnItem.CustomName));
            }
            _attachedWindowContext.AddColumns(columnDataList);
        }

        /// <summary>
        /// Clears all internal data structures to be initialized again.
        /// </summary>
        public void ResetData()
        {
            // An empty filter shows every column again and clears the stored filter text.
            _columnSourceManager.ResetData();
            ((IColumnSelector)_columnSelector).ApplyFilter(string.Empty);
        }
        #endregion Other public functionality

        #region Private functionality
        /// <summary>
        /// Subscribe/unsubscribe to an attached window notifications.
        /// </summary>
        /// <param name="columnWindow">The interface to be attached to.</param>
        private void initializeAttachedWindow(IColumnWindow columnWindow)
        {
            // Handlers of the previous window are removed before switching, so a window left
            // behind no longer drives this model.
            if (_attachedWindow != null)
            {
                _attachedWindow.NameChanged -= onLinkedWindowNameChanged;
                _attachedWindow.ActiveTabChanged -= onAttachedWindowActiveTabChanged;
            }
            _attachedWindow = columnWindow;
            // The context must follow _attachedWindow, because it reads the active tab of the
            // window just assigned.
            initializeAttachedContext();
            IColumnEnablementProvider enablementProvider = _attachedWindow == null
                                                               ? null
                                                               : _attachedWindow.EnablementProvider;
            if (_attachedWindow != null)
            {
                _attachedWindow.ActiveTabChanged += onAttachedWindowActiveTabChanged;
                _attachedWindow.NameChanged += onLinkedWindowNameChanged;
            }
            // The provider is switched after the window handlers are in place; a null window also
            // clears the provider.
            initializeEnablementProvider(enablementProvider);
            updateNoColumnItemsMessage();
        }

        /// <summary>
        /// Subscribe/unsubscribe to an attached window context notifications.
        /// </summary>
        /// <param name="enablementProvider">The <see cref="IColumnEnablementProvider"/> to use.</param>
        private void initializeEnablementProvider(IColumnEnablementProvider enablementProvider)
        {
            // Assigning the same provider again keeps the existing subscription and does not reset
            // the source manager's provider.
            if (ReferenceEquals(_enablementProvider, enablementProvider))
                return;
            if (_enablementProvider != null)
            {
                _enablementProvider.EnablementChanged -= onEnablementProviderEnablementChanged;
            }
            _enablementProvider = enablementProvider;
            _columnSourceManager.SetEnablementProvider(_enablementProvider);
            if (_enablementProvider != null)
            {
                _enablementProvider.EnablementChanged += onEnablementProviderEnablementChanged;
            }
        }

        /// <summary>
        /// Updates <see cref="ColumnItem.State"/> of the source items to have the
        /// enabled flag set depending on whether the enablement provider and the
        /// current context allow a column of that type.
        /// Then applies the source columns as items to the <see cref="ColumnSelector"/>.
        /// </summary>
        private void updateColumnSelector()
        {
            // While sources or enablement are still loading, the list is emptied so that no
            // partial, unchecked columns show.
            if (isLoading())
            {
                _columnSelector.ReplaceColumnItems(null);
                return;
            }
            IList<ColumnItem> sourceItems = _columnSourceManager.SelectedSourceColumns;
            foreach (ColumnItem item in sourceItems)
            {
                // A column is disabled if either the provider rejects its type or the active tab
                // refuses it; with neither set, every column is enabled.
                if ((_enablementProvider != null && !_enablementProvider.IsEnabled(item.TypeId)) ||
                    (_attachedWindowContext != null && !_attachedWindowContext.CanAddColumn(item.TypeId)))
                {
                    item.State &= ~DialogItemStateFlags.Enabled;
                    continue;
                }
                item.State |= DialogItemStateFlags.Enabled;
            }
            // The same item objects are reused, so their State flags change in place before the
            // collection is replaced.
            _columnSelector.ReplaceColumnItems(sourceItems);
        }

        private bool isLoading()
        {
            return (_enablementProvider != null && !_enablementProvider.IsEnablementReady)
                   || !_columnSourceManager.AreSourcesReady;
        }

        /// <summary>
        /// Initial setup of the Column Source Manager instance.
        /// </summary>
        private void initializeSourceManager()
        {
            // If sources are already ready, item changes are watched at once; otherwise the ready
            // event is awaited first.
            if (_columnSourceManager.AreSourcesReady)
            {
                _columnSourceManager.SourceItemsChanged += onColumnSourceManagerSourceItemsChanged;
                return;
            }
            _columnSourceManager.AreSourcesReadyChanged += onColumnSourceManagerAreSourcesReadyChanged;
        }

        /// <summary>
        /// Releases all Column Source Manager instance resources.
        /// </summary>
        private void releaseSourceManager()
        {
            if (_columnSourceManager != null)
            {
                _columnSourceManager.SourceItemsChanged -= onColumnSourceManagerSourceItemsChanged;
                _columnSourceManager.AreSourcesReadyChanged -= onColumnSourceManagerAreSourcesReadyChanged;
                _columnSourceManager = null;
            }
        }

        private void onColumnSourceManagerAreSourcesReadyChanged(object sender, EventArgs e)
        {
            // Readiness is expected once, so the handler unsubscribes and switches to item change
            // notifications.
            _columnSourceManager.AreSourcesReadyChanged -= onColumnSourceManagerAreSourcesReadyChanged;
            _columnSourceManager.SourceItemsChanged += onColumnSourceManagerSourceItemsChanged;
            updateNoColumnItemsMessage();
            updateColumnSelector();
        }

        private void onColumnSourceManagerSourceItemsChanged(object sender, EventArgs e)
        {
            updateColumnSelector();
        }

        private void onEnablementProviderEnablementChanged(object sender, EventArgs e)
        {
            updateNoColumnItemsMessage();
            updateColumnSelector();
        }

        private void onColumnsChanged(object sender, EventArgs e)
        {
            updateColumnSelector();
        }

        private void updateNoColumnItemsMessage()
        {
            if (!_columnSourceManager.AreSourcesReady ||
                (_enablementProvider != null && !_enablementProvider.IsEnablementReady))
            {
                _columnSelector.SetNoColumnItemsMessage(Resources.LoadingColumnsMessage);
                return;
            }
            _columnSelector.SetNoColumnItemsMessage(null);
        }

        private void onAttachedWindowActiveTabChanged(object sender, EventArgs e)
        {
            initializeAttachedContext();
            raiseAttachedContextInfoChanged();
        }

        private void initializeAttachedContext()
        {
            IEditableColumnStorage context = _attachedWindow == null ? null : _attachedWindow.ActiveTab;
            // The subscription changes only when the active tab really differs, so repeated tab
            // events do not duplicate handlers.
            if (!ReferenceEquals(_attachedWindowContext, context))
            {
                if (_attachedWindowContext != null)
                {
                    _attachedWindowContext.ColumnsChanged -= onColumnsChanged;
                }
                _attachedWindowContext = context;
                if (_attachedWindowContext != null)
                {
                    _attachedWindowContext.ColumnsChanged += onColumnsChanged;
                }
                updateColumnSelector();
            }
        }

        private void onLinkedWindowNameChanged(object sender, EventArgs e)
        {
            raiseAttachedContextInfoChanged();
        }

        private void raiseAttachedContextInfoChanged()
        {
            EventsHelper.InvokeEventHandler(AttachedContextInfoChanged, this, EventArgs.Empty);
        }
        #endregion Private functionality
    }
}
