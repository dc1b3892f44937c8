/*
 * Wires the Portfolio monitor to the shared ColumnManager in full mode. A column metadata provider
 * built from the CDP label list and the Columns.csv resource feeds both the dialog and the
 * monitor. Besides forwarding the attach, detach and show calls, it exposes the template workflow:
 * CanSaveToTemplate asks the column source manager whether a column set may be saved, and
 * ShowSaveToTemplateDialog runs the naming loop that saves it.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Market.Service.ColumnManager.MetaData;
using QUAREVIA.Market.Service.ColumnManager.Properties;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QUAREVIA.Market.Service.ColumnManager
{
    /// <summary>
    /// Provides management of columns for Portfolio monitor.
    /// </summary>
    public class PortfolioMonitorColumnManager : IPortfolioMonitorColumnManager, IRunnableComponent
    {
        #region Public api

        /// <summary>
        /// Initializes a new instance of the <see cref="PortfolioMonitorColumnManager"/>.
        /// </summary>
        /// <param name="cdpAdapter">The CDP adapter.</param>
        /// <param name="aoObjectsFactory">The factory for AO objects.</param>
        /// <param name="preferencesManager">The preferences manager.</param>
        public PortfolioMonitorColumnManager(ICdpAdapter cdpAdapter, IAoObjectsFactory aoObjectsFactory, IPreferenceManager preferencesManager)
        {
            _columnMetadataProvider = new ColumnMetaDataProvider(
                cdpAdapter.LabelListProvider,
                RESOURCE_FILE_NAME,
                Resources.PortfolioMonitorViewName,
                false);
            // The last argument, false, turns simplified mode off for the dialog, unlike the
            // Option and Order managers.
            _manager = new ColumnManager(aoObjectsFactory, preferencesManager, _columnMetadataProvider, false);
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            // The provider starts before the manager, whose Start builds its ColumnSourceManager
            // over this provider.
            _columnMetadataProvider.Start();
            _manager.Start();
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            _manager.Stop();
        }

        /// <inheritdoc/>
        public void ShowDialog()
        {
            _manager.ShowDialog();
        }

        /// <inheritdoc/>
        public void ShowSaveToTemplateDialog(IWin32Window owner, IColumnStorage columnStorage)
        {
            // Shows the name dialog, starting from a generated template name, until the user
            // cancels, follows the Save Page As link, or enters a name that validates. A valid
            // name saves the columns and opens the column manager dialog, which requires an
            // attached column window. If the name is left empty, it is reset to the generated one
            // after the error message.
            _manager.ShowSaveToTemplateDialog(owner, columnStorage);
        }

        /// <inheritdoc/>
        public bool CanSaveToTemplate(IEnumerable<ColumnData> columns)
        {
            return _manager.CanSaveToTemplate(columns);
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
        private readonly ColumnMetaDataProvider _columnMetadataProvider;
        private const string RESOURCE_FILE_NAME = "Columns.csv";

        #endregion
    }
}
