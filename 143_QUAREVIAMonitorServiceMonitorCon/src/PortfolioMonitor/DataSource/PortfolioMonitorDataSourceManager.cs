/*
 * Builds and owns the table behind a portfolio monitor. The constructor creates one data source,
 * wires a cell comparison manager and a filters manager back into it, then creates column and cell
 * managers for indicators, labels, trading and user values, plus a row manager, all sharing that
 * data source and that one comparison manager. Refresh rebuilds the table in a fixed order: drop
 * lost columns and rows, add missing ones, then update rows and cells inside one
 * BeginUpdate/EndUpdate bracket. Subscription changes, Refresh and Dispose run between label
 * controller SuspendSubscriptions and ResumeSubscriptions calls. Saved state is a version byte
 * followed by filters, column filters and rows.
 */
using QUAREVIA.Framework.Core.Notifications;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.Manager;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Market.Service.TradingComponentsContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.UI.StudyEngineUtility;
using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data.ManagerState;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    /// <summary>
    /// Serves as the cell source for cell sleeping by exposing row indices, column indices and
    /// cells of the owned data source.
    /// </summary>
    internal sealed class PortfolioMonitorDataSourceManager : 
        ICellSleepingSource,
        IArchiveSerializable,
        IDisposable
    {
        /// <summary>
        /// Written by Serialize; Deserialize also reads the older versions 0 and 1.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 2;
        private readonly PortfolioMonitorDataSource _dataSource;
        private readonly ILabelController _labelController;
        private readonly FiltersManager _filtersManager;
        private readonly ColumnsFilterManager _columnsFilterManager;
        private readonly DataSourceIndicatorColumnManager _indicatorColumnManager;
        private readonly DataSourceLabelColumnManager _labelColumnManager;
        private readonly DataSourceTradingColumnManager _tradingColumnManager;
        private readonly DataSourceIndicatorCellManager _indicatorCellManager;
        private readonly DataSourceLabelCellManager _labelCellManager;
        private readonly DataSourceUserValueColumnManager _userValueColumnManager;
        private readonly DataSourceUserValueCellManager _userValueCellManager;
        private readonly DataSourceTradingCellManager _tradingCellManager;
        private readonly DataSourceTradingControlCellManager _tradingControlCellManager;
        private readonly DataSourceRowManager _rowManager;
        /// <summary>
        /// A single instance is handed to both the label and the trading cell managers. UpdateData
        /// pushes its notifications and Dispose releases it.
        /// </summary>
        private readonly NotificationsManagerBase<IPortfolioMonitorCell, TradeStatusNotificationState> 
            _tradeStatusNotificationManager;

        public PortfolioMonitorDataSourceManager(
            ISymbolSupervisor symbolSupervisor,
            IAnalyticsController analyticsController,
            ILabelController labelController,
            ITradingController tradingController,
            IDomDepthManager domDepthManager,
            IUserValueEntityManager userValueEntityManager,
            IPriceDisplayHintProvider priceDisplayHintProvider,
            IConditionImageProvider conditionImageProvider,
            IEnablementProvider enablementProvider,
            IOrderGraphics orderGraphics)
        {
            // The label controller is null-checked here because every subscription batch in this
            // class goes through it; the other arguments are passed on unchecked.
            _labelController = QUAREVIAUtils.EnsureArgumentNotNull(labelController, "labelController");
            // The sleeping-state manager receives this object as its cell source and reaches the
            // data source through GetRowsIndices, GetColumnsIndices and GetCell.
            var cellSleepingStateManager = new CellSleepingStateManager(this);
            _dataSource = new PortfolioMonitorDataSource(cellSleepingStateManager, tradingController);
            // The data source and the comparison manager depend on each other, so the comparison
            // manager is built from the data source and then set back into it.
            var cellComparisonManager = new CellComparisonManager(_dataSource);
            _dataSource.SetCellComparisonManager(cellComparisonManager);
            // The Symbol column is added at construction, ahead of any columns the column managers
            // add during Refresh.
            _dataSource.AddColumns(new IPortfolioMonitorColumn[] { new PortfolioMonitorSymbolColumn("Symbol") });
            _filtersManager = new FiltersManager(_dataSource);
            _columnsFilterManager = new ColumnsFilterManager(_dataSource);
            _dataSource.SetFiltersManager(_filtersManager);
            // Created before the label and trading cell managers so both can receive the same
            // instance.
            _tradeStatusNotificationManager = 
                new NotificationsManagerBase<IPortfolioMonitorCell, TradeStatusNotificationState>();

            _indicatorColumnManager = new DataSourceIndicatorColumnManager(_dataSource, analyticsController);
            _labelColumnManager = new DataSourceLabelColumnManager(_dataSource, _labelController);
            _tradingColumnManager = new DataSourceTradingColumnManager(_dataSource, tradingController);

            _indicatorCellManager = new DataSourceIndicatorCellManager(
                _dataSource,
                analyticsController,
                conditionImageProvider,
                cellComparisonManager);
            _labelCellManager = new DataSourceLabelCellManager(
                _dataSource,
                _labelController, 
                cellComparisonManager,
                _tradeStatusNotificationManager);
            _userValueCellManager = new DataSourceUserValueCellManager(
                _dataSource, 
                userValueEntityManager,
                cellComparisonManager);
            _userValueColumnManager = new DataSourceUserValueColumnManager(_dataSource, userValueEntityManager);
            _tradingCellManager = new DataSourceTradingCellManager(
                _dataSource,
                tradingController,
                cellComparisonManager,
                tradingController.VisualTradingNotificationsManager,
                _tradeStatusNotificationManager);
            _tradingControlCellManager = new DataSourceTradingControlCellManager(
                _dataSource,
                tradingController,
                cellComparisonManager);
            _rowManager = new DataSourceRowManager(
                _dataSource,
                symbolSupervisor,
                tradingController,
                domDepthManager,
                priceDisplayHintProvider,
                enablementProvider,
                cellComparisonManager,
                orderGraphics);
        }

        public IEnumerable<int> GetRowsIndices()
        {
            return _dataSource.GetRowsIndices();
        }

        public IEnumerable<int> GetColumnsIndices()
        {
            return _dataSource.GetColumnsIndices();
        }

        public ISubscribable GetCell(int rowIndex, int columnIndex)
        {
            return _dataSource.GetCell(rowIndex, columnIndex);
        }

        /// <summary>
        /// Each cell subscribes while label subscriptions are suspended, and they resume once at
        /// the end. The unsubscribe path below uses the same bracket.
        /// </summary>
        public void SubscribeCells(ICollection<ISubscribable> cells)
        {
            _labelController.SuspendSubscriptions();
            foreach (var cell in cells)
            {
                cell.Subscribe();
            }
            _labelController.ResumeSubscriptions();
        }

        public void UnsubscribeCells(ICollection<ISubscribable> cells)
        {
            _labelController.SuspendSubscriptions();
            foreach (var cell in cells)
            {
                cell.Unsubscribe();
            }
            _labelController.ResumeSubscriptions();
        }

        public void Serialize(IBitWriter archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            // The version byte comes first so Deserialize can choose the reading path before it
            // consumes any manager data.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
        }

        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            // Refresh runs before the version byte is read, so the column and row sets are rebuilt
            // before saved filters and rows are applied. If the row collection is being modified,
            // Refresh returns at once and changes nothing.
            Refresh();
            byte version = archive.ReadByte();
            switch (version)
            {
                case 0:
                    deserializeVersion0(archive);
                    break;
                case 1:
                    deserializeVersion1(archive);
                    break;
                case SERIALIZATION_VERSION:
                    deserializeVersion2(archive);
                    break;
                default:
                    // For an unknown version, Verify is called with false, and nothing past the
                    // version byte is read.
                    QUAREVIAUtils.Verify(
                        false,
                        "Not supported serialization version {0} of type {1}.",
                        version,
                        typeof (PortfolioMonitorDataSourceManager));
                    break;
            }
        }

        /// <summary>
        /// The write order of filters, column filters and rows must match deserializeVersion2,
        /// which reads them back in that order.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            _filtersManager.Serialize(archive);
            _columnsFilterManager.Serialize(archive);
            _rowManager.Serialize(archive);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            deserializeUnversioned(archive, 0);
        }

        private void deserializeVersion1(IBitReader archive)
        {
            deserializeUnversioned(archive, 1);
        }

        private void deserializeVersion2(IBitReader archive)
        {
            _filtersManager.Deserialize(archive);
            _columnsFilterManager.Deserialize(archive);
            _rowManager.Deserialize(archive);
        }

        /// <summary>
        /// Versions 0 and 1 read filters and column filters the same way as version 2. Only the row
        /// manager takes a legacy path, and it receives the version number to tell the two apart.
        /// </summary>
        private void deserializeUnversioned(IBitReader archive, byte version)
        {
            _filtersManager.Deserialize(archive);
            _columnsFilterManager.Deserialize(archive);
            _rowManager.DeserializeUnversioned(archive, version);
        }

        /// <summary>
        /// Collects the columns removed by each column manager in the order label, indicator,
        /// trading, user value. Refresh returns the combined list to its caller.
        /// </summary>
        private IEnumerable<IPortfolioMonitorColumn> removeLostColumns()
        {
            var lostColumns = new List<IPortfolioMonitorColumn>();
            lostColumns.AddRange(_labelColumnManager.RemoveLostColumns());
            lostColumns.AddRange(_indicatorColumnManager.RemoveLostColumns());
            lostColumns.AddRange(_tradingColumnManager.RemoveLostColumns());
            lostColumns.AddRange(_userValueColumnManager.RemoveLostColumns());

            return lostColumns;
        }
        
        /// <summary>
        /// Rows are updated first, then indicator metadata, then each kind of cell. The finally
        /// block makes EndUpdate run even when one of these updates throws, so the data source is
        /// not left in update mode.
        /// </summary>
        private void updateTable()
        {
            try
            {
                _dataSource.BeginUpdate();
                _rowManager.UpdateRows();
                _indicatorColumnManager.UpdateMetadata();
                _indicatorCellManager.UpdateCells();
                _labelCellManager.UpdateCells();
                _tradingCellManager.UpdateCells();
                _tradingControlCellManager.UpdateCells();
                _userValueCellManager.UpdateCells();
            }
            finally
            {
                _dataSource.EndUpdate();
            }
        }

        /// <summary>
        /// Columns are added in the same manager order that removeLostColumns uses for removal.
        /// </summary>
        private void addMissingColumns()
        {
            _labelColumnManager.AddMissingColumns();
            _indicatorColumnManager.AddMissingColumns();
            _tradingColumnManager.AddMissingColumns();
            _userValueColumnManager.AddMissingColumns();
        }

        public PortfolioMonitorDataSource DataSource
        {
            [DebuggerStepThrough]
            get
            {
                return _dataSource;
            }
        }
        
        public FiltersManager FilterManager 
        { 
            get { return _filtersManager; } 
        }

        public ColumnsFilterManager ColumnsFilterManager
        {
            get { return _columnsFilterManager; }
        }

        /// <summary>
        /// The flag is stored in the indicator column manager; this class does not keep a copy.
        /// </summary>
        public bool AreIndicatorParametersShown 
        {
            get { return _indicatorColumnManager.AreIndicatorParametersShown; }
            set
            {
                _indicatorColumnManager.AreIndicatorParametersShown = value;
            }
        }

        /// <summary>
        /// Returns the columns dropped in this pass, or an empty list without doing anything while
        /// the data table row collection is being modified. Lost columns and rows are removed
        /// before missing ones are added. After the table update, indicator column visibility and
        /// data source properties are applied. Label subscriptions stay suspended for the whole
        /// pass.
        /// </summary>
        public IEnumerable<IPortfolioMonitorColumn> Refresh()
        {
            if (_dataSource.IsDataTableRowCollectionModifying)
            {
                return new List<IPortfolioMonitorColumn>();
            }
            _labelController.SuspendSubscriptions();
            var lostColumns = removeLostColumns();
            _rowManager.RemoveLostRows();
            addMissingColumns();
            _rowManager.AddMissingRows();
            _labelColumnManager.UpdateColumns();
            updateTable();
            _indicatorColumnManager.UpdateColumnsVisibility();
            _indicatorColumnManager.UpdateDataSourceProperties();
            _labelController.ResumeSubscriptions();
            return lostColumns;
        }

        /// <summary>
        /// Refreshes data source values first, then pushes pending trade-status notifications to
        /// their cells.
        /// </summary>
        public void UpdateData()
        {
            _dataSource.UpdateData();
            _tradeStatusNotificationManager.UpdateNotifications();
        }

        public void UpdateRowsOrderAndSortingMode(
            SortingData sortingInfo,
            IEnumerable<IPortfolioMonitorRow> rows)
        {
            _rowManager.UpdateRowsOrderAndSortingMode(
                sortingInfo, 
                rows);
        }

        public void UpdateRowsOrder(IEnumerable<IPortfolioMonitorRow> sourceOrder, SortingType sortingType)
        {
            _rowManager.UpdateRowsOrder(sourceOrder, sortingType);
        }

        public void ArrangeRows(
            IList<SymbolId> symbolIdsToArrange,
            SymbolId anchorSymbolId,
            bool pasteBefore,
            bool isDragDrop)
        {
            _rowManager.ArrangeRows(
                symbolIdsToArrange,
                anchorSymbolId,
                pasteBefore,
                isDragDrop);
        }

        /// <summary>
        /// Delegates to the indicator cell manager. toUseOutputs is passed through unchanged.
        /// </summary>
        public IndicatorData GetIndicatorDataForAlerts(
            IPortfolioMonitorColumn column,
            SymbolId symbolId,
            bool toUseOutputs)
        {
            return _indicatorCellManager.GetIndicatorDataForAlerts(
                column, 
                symbolId, 
                toUseOutputs);
        }

        public void UpdateSyntheticStrategyColor()
        {
            _rowManager.UpdateSyntheticStrategyColor();
        }

        /// <summary>
        /// Only the data source and the shared notification manager are disposed here, inside one
        /// label subscription suspend/resume pair.
        /// </summary>
        public void Dispose()
        {
            _labelController.SuspendSubscriptions();
            _dataSource.Dispose();
            _tradeStatusNotificationManager.Dispose();
            _labelController.ResumeSubscriptions();
        }
    }
}
