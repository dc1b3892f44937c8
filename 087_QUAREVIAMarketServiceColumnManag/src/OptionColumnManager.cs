/*
 * Wires the Option monitor to the shared ColumnManager. It builds a column metadata provider from
 * the CDP label list and the OptionColumns.csv resource, and passes that provider to a
 * ColumnManager running in simplified mode. Dialog calls are forwarded unchanged, so a column
 * window must be attached before ShowDialog, whose check fails otherwise. Start and Stop nest the
 * manager's lifetime inside the provider's.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.ColumnManager.MetaData;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManager.Properties;

namespace QUAREVIA.Market.Service.ColumnManager
{
    /// <summary>
    /// Provides management of columns for Option monitor.
    /// </summary>
    public class OptionColumnManager : IOptionColumnManager, IRunnableComponent
    {
        #region Public api

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionColumnManager"/>.
        /// </summary>
        /// <param name="cdpAdapter">The CDP adapter.</param>
        /// <param name="aoObjectsFactory">The factory for AO objects.</param>
        /// <param name="preferencesManager">The preferences manager.</param>
        public OptionColumnManager(ICdpAdapter cdpAdapter, IAoObjectsFactory aoObjectsFactory, IPreferenceManager preferencesManager)
        {
            // This one provider instance is handed to the ColumnManager below and exposed through
            // ColumnMetaDataProvider, so the dialog and the monitor read the same column metadata.
            _columnMetadataProvider = new ColumnMetaDataProvider(
                cdpAdapter.LabelListProvider,
                RESOURCE_FILE_NAME,
                Resources.OptionMonitorViewName,
                true);
            _manager = new ColumnManager(aoObjectsFactory, preferencesManager, _columnMetadataProvider, true);
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            // The provider starts before the manager, whose Start builds a ColumnSourceManager
            // over this provider and the saved templates.
            _columnMetadataProvider.Start();
            _manager.Start();
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            // This runs in reverse order: the manager closes the dialog and disposes its model and
            // source manager before the provider they use is disposed.
            _manager.Stop();
            DisposeUtility.Dispose(ref _columnMetadataProvider);
        }

        /// <inheritdoc/>
        public void ShowDialog()
        {
            _manager.ShowDialog();
        }

        /// <inheritdoc/>
        public void AttachToDialog(IColumnWindow columnWindow)
        {
            _manager.AttachToDialog(columnWindow);
        }

        /// <inheritdoc/>
        public void DetachFromDialog(IColumnWindow columnWindow)
        {
            _manager.DetachFromDialog(columnWindow);
        }

        /// <inheritdoc/>
        public IColumnMetaDataProvider ColumnMetaDataProvider
        {
            get { return _columnMetadataProvider; }
        }

        #endregion

        #region Private data

        private readonly ColumnManager _manager;
        /// <summary>
        /// This field is not readonly because Stop passes it by ref to DisposeUtility.Dispose.
        /// </summary>
        private ColumnMetaDataProvider _columnMetadataProvider;
        private const string RESOURCE_FILE_NAME = "OptionColumns.csv";

        #endregion
    }
}
