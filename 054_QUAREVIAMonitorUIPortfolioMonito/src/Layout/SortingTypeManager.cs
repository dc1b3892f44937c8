namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
    using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;

    using DevExpress.Data;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;

    #endregion

    /// <summary>
    /// Manages sorting of the portfolio monitor grid view.
    /// </summary>
    internal sealed class SortingTypeManager : GridControlExtension, IArchiveSerializable
    {
        #region Constants and Fields

        /// <summary>
        /// Version byte written ahead of the payload; Deserialize only accepts 0, so raising it
        /// needs a matching read branch.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        private SortingData _sortingData;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates instance of the <see cref="SortingTypeManager"/> class.
        /// </summary>
        /// 
        /// <param name="gridControl">
        /// The portfolio monitor grid. Must not be null.
        /// </param>
        public SortingTypeManager(GridControl gridControl)
            : base(gridControl) {
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the sorting type changed.
        /// </summary>
        public event EventHandler<DataEventArgs<IEnumerable<IPortfolioMonitorRow>>> SortingTypeChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets current sorting data.
        /// </summary>
        public SortingData SortingData {
            get {
                return _sortingData;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Sets the sorting data.
        /// </summary>
        /// 
        /// <param name="sortingType">
        /// The sorting type. Must not be null.
        /// </param>
        /// <param name="sortOrder">
        /// Order of the sorting.
        /// </param>
        public void SetSortingData(SortingType sortingType, ColumnSortOrder sortOrder) {
            setSortingData(sortingType, sortOrder, null);
        }

        /// <summary>
        /// Gets sorting order to be used while restoring the portfolio monitor layout.
        /// </summary>
        /// 
        /// <returns>
        /// Non-null sorting order.
        /// </returns>
        public ColumnSortOrder GetSortOrderForDeserialize() {
            // Restoring expects at least one sorted column; if none, the symbol column is sorted
            // ascending so SortInfo[0] below has an entry.
            if (GridView.SortInfo.Count == 0) {
                Log.Error("[SortingTypeManager.GetSortOrderForDeserialize] There should be at least one sorted column.");
                GridControl.GetSymbolColumn().SortOrder = ColumnSortOrder.Ascending;
            }

            // Only the first sort entry decides the restored order; further sorted columns are
            // ignored.
            return GridView.SortInfo[0].SortOrder;
        }

        /// <summary>
        /// Switches to the last used rows order.
        /// </summary>
        /// 
        /// <param name="rows">
        /// Ordered portfolio monitor rows (includes separators and working orders). Can be null if sorting type 
        /// doesn't require them. Otherwise must not be null.
        /// </param>
        public void SwitchToLastUsedRowsOrder(IEnumerable<IPortfolioMonitorRow> rows) {
            switchToSortingByIndices(false, rows);
        }

        /// <summary>
        /// Switches to the default rows order.
        /// </summary>
        public void SwitchToDefaultRowsOrder() {
            switchToSortingByIndices(true, null);
        }

        /// <summary>
        /// Switches to the new sorting type.
        /// </summary>
        /// 
        /// <param name="sortOrder">
        /// Order of the sorting.
        /// </param>
        public void SwitchToDynamicSortingType(ColumnSortOrder sortOrder) {
            setSortingData(SortingType.Dynamic, sortOrder, null);
        }

        /// <summary>
        /// Updates a state of the sorting manager based on the specified sort order.
        /// </summary>
        /// 
        /// <param name="sortOrder">
        /// Sort order.
        /// </param>
        public void UpdateSortingIfNecessary(ColumnSortOrder sortOrder) {
            // None leaves the current sorting type; any real order falls back to last used,
            // dropping the rows argument.
            if (sortOrder != ColumnSortOrder.None) {
                SwitchToLastUsedRowsOrder(null);
            }
        }

        /// <summary>
        /// Deserializes sorting manager.
        /// </summary>
        /// 
        /// <param name="archive">
        /// Archive to read from. Can not be null.
        /// </param>
        public void DeserializeUnversioned(IBitReader archive) {
            // Reads a version 0 payload that has no leading version byte, as written by layouts
            // that predate this manager's own versioning.
            deserializeVersion0(archive);
        }
        #endregion

        #region Implemented Interfaces

        #region IArchiveSerializable

        /// <summary>
        /// Serializes sorting manager to the specified archive.
        /// </summary>
        /// 
        /// <param name="archive">
        /// Archive to write to. Must not be null.
        /// </param>
        public void Serialize(IBitWriter archive) {
            Log.Debug("[SortingTypeManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            // The version byte must come first; Deserialize reads it before any payload.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);

            Log.Debug("[SortingTypeManager.Serialize] Finished.");
        }

        /// <summary>
        /// Deserializes sorting manager.
        /// </summary>
        /// 
        /// <param name="archive">
        /// Archive to read from. Can not be null.
        /// </param>
        public void Deserialize(IBitReader archive) {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            byte version = archive.ReadByte();
            Log.Debug("[SortingTypeManager.Deserialize] Started. Version: {0}.", version);

            if (version == 0) {
                deserializeVersion0(archive);
            }
            else {
                // Any version other than 0 fails verification and nothing is read, so the sorting
                // data stays as it was.
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            }

            Log.Debug("[SortingTypeManager.Deserialize] Finished.");
        }

        #endregion

        #endregion

        #region Methods

        private void setSortingData(SortingType sortingType, ColumnSortOrder sortOrder, IEnumerable<IPortfolioMonitorRow> rows) {
            // Replaced on every call, so SortingData is null until the first switch; Initialize in
            // LayoutManager calls one.
            _sortingData = new SortingData(sortingType, convertSortOrder(sortOrder));
            // Default order shows no sorting glyph; Dynamic and LastUsed do, and LastUsed gets its
            // own image.
            GridView.DrawSortingShape = sortingType != SortingType.Default;
            raiseSortingTypeChangedEvent(rows);
        }

        private void switchToSortingByIndices(bool applyDefaultSorting, IEnumerable<IPortfolioMonitorRow> rows) {
            // Grid sorting is cleared before the type changes, so handlers of SortingTypeChanged
            // see an unsorted view.
            GridView.ClearSorting();
            setSortingData(applyDefaultSorting ? SortingType.Default : SortingType.LastUsed, ColumnSortOrder.Ascending, rows);
            // Runs after the event is raised, leaving the symbol column ascending as the marker
            // for index based ordering.
            GridControl.GetSymbolColumn().SortOrder = ColumnSortOrder.Ascending;
        }

        private void raiseSortingTypeChangedEvent(IEnumerable<IPortfolioMonitorRow> requestInstrumentsOrder) {
            EventsHelper.InvokeEventHandler(
                SortingTypeChanged, this, new DataEventArgs<IEnumerable<IPortfolioMonitorRow>>(requestInstrumentsOrder));
        }

        private static SortOrder convertSortOrder(ColumnSortOrder sortOrder) {
            switch (sortOrder) {
                case ColumnSortOrder.None:
                    return SortOrder.None;
                case ColumnSortOrder.Ascending:
                    return SortOrder.Ascending;
                case ColumnSortOrder.Descending:
                    return SortOrder.Descending;
            }

            // Only reached for values outside the three known members; after a failed check it
            // falls back to None.
            QUAREVIAUtils.Verify(false, "Invalid sort order: {0}.", sortOrder);
            return SortOrder.None;
        }

        private void serializeRecentVersion(IBitWriter archive) {
            // Only the sorting type is stored; the order is rebuilt from the grid's sort info on
            // load.
            ArchiveUtils.WriteInt32(archive, (int)_sortingData.SortingType);
        }

        private void deserializeVersion0(IBitReader archive) {
            // Not range checked; an unknown stored integer becomes an undefined SortingType value.
            SortingType sortingType = (SortingType)ArchiveUtils.ReadInt32(archive);
            // Columns must already be restored and sorted, since the order comes from the live
            // grid.
            ColumnSortOrder sortOrder = GetSortOrderForDeserialize();
            setSortingData(sortingType, sortOrder, null);
        }

        #endregion
    }
}
