/*
 * Builds and maintains the banded column layout of a portfolio grid view. Each top-level band is
 * owned by one band-group manager: row headers, mandatory columns, or the combined
 * label/trading/indicator/user-value group. Indicator columns also get a child band from a
 * separate second-level manager. The ordered (filter, manager) list decides which manager owns a
 * column (the first matching filter) and where each group starts (the sum of the band counts of
 * the groups before it). SynchronizeColumns compares grid columns with the data source and adds,
 * hides or removes columns before re-syncing every manager. UpdateLayout and the GroupStyle setter
 * rebuild all bands from the bound columns, and the serialize methods write or replay the view
 * layout, group style and band orders behind a leading version byte.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using MethodUtil = QUAREVIA.Framework.Core.Utility.MethodUtil;
using ColumnSortMode = DevExpress.XtraGrid.ColumnSortMode;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Layout
{
    /// <summary>
    /// Also implements IArchiveSerializable through Serialize and Deserialize; every archive it
    /// writes or reads starts with a single version byte that selects the reader.
    /// </summary>
    internal sealed class ColumnGroupManager : GridControlExtension, IArchiveSerializable
    {
        /// <summary>
        /// All four managers share the view's band collection. Only three are registered in
        /// _bandManagersMap, in the order row headers, mandatory, draggable, and getGroupOffset
        /// sums band counts in exactly that order. The second-level manager stays out of the map
        /// because its bands are children of indicator top-level bands and are always positioned
        /// from offset zero.
        /// </summary>
        public ColumnGroupManager(GridControl gridControl)
            : base(gridControl)
        {
            _bandManagersMap = new List<TypedPair<ColumnTypeFilter, IBandGroupManager>>();

            _viewScrollManager = new ViewScrollManager(gridControl);
            // A null filter means getBandManager skips this manager, so no data-source column is
            // ever routed to it; getGroupOffset(null) still locates it by the null key.
            _rowHeadersBandManager = new FirstLevelBandGroupManager(gridControl.View.Bands, null, true);
            _mandatoryColumnsBandGroupManager = new FirstLevelBandGroupManager(gridControl.View.Bands, ColumnTypeFilter.MandatoryColumnFilter, true);

            // One manager owns all four column kinds, so bands of these kinds share one ordering
            // and can be reordered among each other; indicator columns are also tracked at the
            // second level.
            _draggableColumnFilter = new ColumnTypeFilter(ColumnTypeFilter.LabelColumnFilter,
                                                          ColumnTypeFilter.TradingColumnFilter,
                                                          ColumnTypeFilter.IndicatorColumnFilter,
                                                          ColumnTypeFilter.UserValueColumnFilter);
            _firstLevelBandGroupManager = new FirstLevelBandGroupManager(gridControl.View.Bands, _draggableColumnFilter, false);
            _secondLevelBandGroupManager = new SecondLevelBandGroupManager(gridControl.View.Bands, ColumnTypeFilter.IndicatorColumnFilter, false);

            // When the grid has no row headers column this pair is left out, so the mandatory
            // group starts at offset zero and getGroupOffset(null) fails its verification.
            if (GridControl.ShallHaveRowHeadersColumn)
            {
                _bandManagersMap.Add(new TypedPair<ColumnTypeFilter, IBandGroupManager>(null, _rowHeadersBandManager));
            }

            _bandManagersMap.Add(new TypedPair<ColumnTypeFilter, IBandGroupManager>(ColumnTypeFilter.MandatoryColumnFilter, _mandatoryColumnsBandGroupManager));
            _bandManagersMap.Add(new TypedPair<ColumnTypeFilter, IBandGroupManager>(_draggableColumnFilter, _firstLevelBandGroupManager));
        }

        /// <summary>
        /// Raised after each layout rebuild that is not suppressed, once the scoped grid updater
        /// has been disposed.
        /// </summary>
        public event EventHandler<EventArgs> LayoutModified;

        public ColumnGroupStyle GroupStyle
        {
            [DebuggerStepThrough]
            get
            {
                return _groupStyle;
            }
            set
            {
                _groupStyle = value;
                updateLayout(updateLayoutCoreOnPivot);
            }
        }

        /// <summary>
        /// Chart ids of indicator bands in display order. They are read from the first level when
        /// grouping ByStudy, otherwise from the second level, where chart ids are child keys.
        /// </summary>
        public IList<ChartId> ChartBandsOrder
        {
            get
            {
                return getKeys(ColumnGroupStyle.ByStudy, column => column.ChartId);
            }
        }

        public IList<StudyIndicatorKey> OutputBandsOrder
        {
            get
            {
                return getKeys(ColumnGroupStyle.ByIndicatorName, column => column.IndicatorKey);
            }
        }

        /// <summary>
        /// Full rebuild that keeps the managers' current band orders; see updateLayoutCore.
        /// </summary>
        public void UpdateLayout()
        {
            updateLayout(updateLayoutCore);
        }

        public void SetupColumns()
        {
            foreach (BandedGridColumn gridColumn in GridControl.GetBoundColumns())
            {
                // Custom sort mode hands row comparison to the grid's custom sort handling instead
                // of plain value comparison.
                gridColumn.SortMode = ColumnSortMode.Custom;
            }

            SetupColumnsEditableState();
        }

        public void SetupGridOptions()
        {
            // A grid with a row headers column selects cells; a grid without one selects whole
            // rows.
            GridView.OptionsSelection.MultiSelectMode = GridControl.ShallHaveRowHeadersColumn ? GridMultiSelectMode.CellSelect : GridMultiSelectMode.RowSelect;
            GridView.OptionsNavigation.UseTabKey = false;
        }

        /// <summary>
        /// Sets the key order on the portfolio. 
        /// Method assumes that the column identifiers are unique.
        /// </summary>
        /// <param name="columns">Portfolio columns new order.</param>        
        public void SetColumnsOrder(IEnumerable<IPortfolioMonitorColumn> columns)
        {
            // Only the slots already held by the listed columns are permuted; other bands keep
            // their places. Example: bands [A,B,C,D] and columns [D,B,X]: X has no band and is
            // skipped, ordered keys are [D,B], positions [3,1] sort to [1,3], so slot 1 gets D and
            // slot 3 gets B, giving [A,D,C,B].
            QUAREVIAUtils.VerifyArgumentNotNull(columns, "columns");

            var oldBandKeys = new List<string>(_firstLevelBandGroupManager.BandsOrder);
            var orderedBandKeys = new List<string>();
            var count = 0;
            var bandPositions = new List<int>();
            foreach (var portfolioMonitorColumn in columns)
            {
                var index = oldBandKeys.IndexOf(portfolioMonitorColumn.UniqueName);
                if (index != -1)
                {
                    orderedBandKeys.Add(oldBandKeys[index]);
                    bandPositions.Add(index);
                    count++;
                }
            }
            if (orderedBandKeys.Count != count)
            {
                Log.Error("[ColumnGroupManager.SetColumnsOrder] Columns count and bands count are not equal. Bands count:{0}, column count:{1}.", orderedBandKeys.Count, count);
                return;
            }
            bandPositions.Sort();

            var idx = 0;
            foreach (var position in bandPositions)
            {
                oldBandKeys[position] = orderedBandKeys[idx];
                idx++;
            }
            _firstLevelBandGroupManager.SetBandOrder(oldBandKeys);
            // Positions are recomputed from the draggable group's offset so the grid shows the new
            // key order after the row headers and mandatory bands.
            _firstLevelBandGroupManager.UpdateBandPositions(getGroupOffset(_draggableColumnFilter));
        }

        public void AssignTagsToBands()
        {
            // Each group tags its bands starting at its own offset; second-level tags start at
            // zero because child bands are indexed within their parent.
            foreach (var managerPair in _bandManagersMap)
            {
                managerPair.Second.AssignTagsToBands(getGroupOffset(managerPair.First));
            }
            _secondLevelBandGroupManager.AssignTagsToBands(0);
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.XtraUserControl.View.Bands.Add()", Justification = "Remove this suppression after adding support of top-level bands.")]
        public bool SynchronizeColumns(SortingTypeManager sortingTypeManager)
        {
            const string LOG_METHOD_MARKER = "[ColumnGroupManager.SynchronizeColumns]";

            QUAREVIAUtils.VerifyArgumentNotNull(sortingTypeManager, "sortingTypeManager");

            // The difference is computed before any change is made, and computing it also resets
            // and refills each manager's own band difference.
            var structureDifference = findDifference();
            if (needSynchronization(structureDifference))
            {
                Log.Info("{0} Started.", LOG_METHOD_MARKER);

                using (new ScopedGridViewUpdater(GridView))
                {
                    // Each new column is inserted after the band of the previously added one, so a
                    // batch keeps data-source order. The first column falls back to the view's
                    // selected band inside addColumn.
                    GridBand lastAddedBand = null;
                    var addedColumns = new List<Tuple<BandedGridColumn, IPortfolioMonitorColumn>>(structureDifference.ColumnsToAdd.Count());
                    foreach (var addingColumn in structureDifference.ColumnsToAdd)
                    {
                        var bandedGridColumn = addColumn(addingColumn, lastAddedBand);
                        lastAddedBand = bandedGridColumn.OwnerBand;
                        addedColumns.Add(Tuple.Create(bandedGridColumn, addingColumn));
                    }
                    // The sorting manager is told about the current sort order before visibility
                    // changes, because hiding a column resets its SortOrder to None.
                    foreach (var changingColumn in structureDifference.ColumnsToChangeVisibility)
                    {
                        var gridColumn = GridView.Columns.ColumnByFieldName(changingColumn.UniqueName);
                        sortingTypeManager.UpdateSortingIfNecessary(gridColumn.SortOrder);
                        setColumnVisibility(gridColumn, changingColumn.IsVisible);
                    }
                    foreach (var removingColumn in structureDifference.ColumnsToRemove)
                    {
                        // The removal path does the same: the sort order is reported first, since
                        // removeColumn hides the column and clears its sort before deleting it.
                        sortingTypeManager.UpdateSortingIfNecessary(removingColumn.SortOrder);
                        removeColumn(removingColumn);
                    }

                    // The managers are processed in map order. When a group is positioned, the
                    // groups before it have already synchronized, so the band counts summed by
                    // getGroupOffset are current.
                    foreach (var managerPair in _bandManagersMap)
                    {
                        var bandManager = managerPair.Second;
                        bandManager.SynchronizeBands();
                        bandManager.UpdateBandPositions(getGroupOffset(managerPair.First));
                    }

                    _secondLevelBandGroupManager.SynchronizeBands();
                    _secondLevelBandGroupManager.UpdateBandPositions(0);

                    // Custom names are set only after band positions are final, because
                    // getPrecedingVisibleBand compares VisibleIndex values among sibling bands.
                    addedColumns.ForEach(setUpIndicatorColumnCustomName);
                }

                Log.Info("{0} Completed.", LOG_METHOD_MARKER);
            }

            // Scrolling runs even when nothing changed; in that case both lists are empty.
            _viewScrollManager.ScrollToColumn(structureDifference.ColumnsToAdd);
            _viewScrollManager.ScrollToColumn(structureDifference.ColumnsToChangeVisibility);

            // Re-evaluates the same difference object, so the result matches whether the block
            // above ran.
            return needSynchronization(structureDifference);
        }

        public bool IsDropPositionValid(IPortfolioMonitorColumn column, int gridColumnIndex)
        {
            // The grid index is made relative to the column's group and is valid from 0 up to
            // BandsCount inclusive, where the last value is the slot after the final band.
            // Example: 1 row-headers band and 2 mandatory bands put the draggable group at offset
            // 3, so grid index 5 becomes 2. It is accepted only if the group has at least 2 bands.
            var bandGroupManager = getBandManager(column);
            gridColumnIndex -= getGroupOffset(bandGroupManager.ColumnTypeFilter);
            return gridColumnIndex >= 0 && gridColumnIndex <= bandGroupManager.BandsCount && bandGroupManager.BandsCount > 1;
        }

        /// <summary>
        /// Updates band position
        /// </summary>
        /// <param name="band">Band position to update</param>
        /// <param name="index">New index of the band</param>
        /// <returns>True if band index was changed. In other case, False.</returns>
        public bool UpdateBandPosition(GridBand band, int index)
        {
            // The band is identified through its first visible child column. The key is the
            // parent-level key, so for indicators it is the chart id or indicator key chosen by
            // GroupStyle, and the target index is converted to be relative to that column's group.
            var column = GridControl.GetDataSourceColumn(ThemedBandedGridView.GetFirstChildVisibleColumn(band));
            var bandManager = getBandManager(column);
            var groupOffset = getGroupOffset(bandManager.ColumnTypeFilter);
            var bandKey = getBandKey(column, true);
            return bandManager.UpdateBandPosition(bandKey, index - groupOffset);
        }

        public void SetupColumnsEditableState()
        {
            foreach (BandedGridColumn gridColumn in GridControl.GetBoundColumns())
            {
                var column = GridControl.GetDataSourceColumn(gridColumn);
                // Editability comes from the grid for each data-source column, and appearance is
                // reapplied because it can assign a different cell editor.
                gridColumn.OptionsColumn.AllowEdit = GridControl.IsColumnAllowEdit(column);
                setupSpecificColumnAppearance(gridColumn, column);
            }
        }

        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            // The version byte must be read before anything else. Only version 4 is handled here;
            // older formats go through DeserializeOldVersion.
            var serializationVersion = archive.ReadByte();
            Log.Info("[ColumnGroupManager.Deserialize] Started. Version: {0}.", serializationVersion);

            // Bands, columns and both level managers' orders are cleared first, so the layout is
            // rebuilt only from archive content.
            clearLayout();

            switch (serializationVersion)
            {
                case 4:
                    deserializeVersion4(archive);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", serializationVersion, GetType());
                    break;
            }

            Log.Debug("[ColumnGroupManager.Deserialize] Finished.");
        }

        [SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormattingMethods", Justification = "Format string is predefined in Log class.")]
        [Obsolete("Used only for support old versions of serialization, use Deserialize(IBitReader archive) instead.", false)]
        public void DeserializeOldVersion(IBitReader archive, SortingTypeManager sortingTypeManager)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            QUAREVIAUtils.VerifyArgumentNotNull(sortingTypeManager, "sortingTypeManager");

            // Versions 0 to 3 either carry sorting data or need a default sort, which is why a
            // SortingTypeManager is required.
            var serializationVersion = archive.ReadByte();
            Log.Info("[ColumnGroupManager.DeserializeOldVersion] Started. Version: {0}.", serializationVersion);

            clearLayout();

            switch (serializationVersion)
            {
                case 0:
                    deserializeVersion0(archive, sortingTypeManager);
                    break;
                case 1:
                    deserializeVersion1(archive, sortingTypeManager);
                    break;
                case 2:
                    deserializeVersion2(archive, sortingTypeManager);
                    break;
                case 3:
                    deserializeVersion3(archive, sortingTypeManager);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported old serialization version {0} of type {1}.", serializationVersion, GetType());
                    break;
            }

            Log.Info("[ColumnGroupManager.DeserializeOldVersion] Finished.");
        }

        public void UpdateColumnsState(bool initSymbolColumnWidth)
        {
            // Batched between BeginUpdate and EndUpdate so the per-column changes cause one
            // refresh.
            GridControl.BeginUpdate();

            foreach (BandedGridColumn gridColumn in GridControl.GetBoundColumns())
            {
                updateColumnState(gridColumn);
                if (GridControl.IsSymbolColumn(gridColumn) && initSymbolColumnWidth)
                {
                    // Only symbol columns are resized, and only when the caller asks for it; other
                    // widths are left as they are.
                    gridColumn.Width = 79;
                }
            }

            GridControl.EndUpdate();
        }

        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[ColumnGroupManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            // Writes SERIALIZATION_VERSION first, which is the byte Deserialize switches on.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);

            Log.Debug("[ColumnGroupManager.Serialize] Finished.");
        }

        internal static bool IsRowHeadersColumn(GridColumn column)
        {
            // The row headers column is recognised as an unbound column whose field name equals
            // the fixed row-headers key string.
            return column != null && column.UnboundType != UnboundColumnType.Bound && column.FieldName == _rowHeadersColumnKey.ToString();
        }

        private IList<T> getKeys<T>(ColumnGroupStyle groupStyle, MethodUtil.Func<IPortfolioMonitorIndicatorColumn, T> keyMethod)
        {
            var keys = new List<T>();

            // When the requested style is the current one, its keys are first-level band keys;
            // otherwise they are child keys on the second level.
            IBandGroupManager bandsOrder = GroupStyle == groupStyle ? _firstLevelBandGroupManager : _secondLevelBandGroupManager;
            foreach (var bandKey in bandsOrder.BandsOrder)
            {
                // Keys that no longer resolve to a band, and keys whose column is not an
                // indicator, are skipped.
                var column = getColumnByBandKey(bandKey);
                if (column != null && column.Match(ColumnTypeFilter.IndicatorColumnFilter))
                {
                    keys.Add(keyMethod((IPortfolioMonitorIndicatorColumn)column));
                }
            }

            return keys;
        }

        private void addBands()
        {
            // Assumes the caller has already cleared GridView.Bands. The row headers band is added
            // first and then moved to index 0 by addRowHeadersBand.
            checkAddRowHeadersColumn();
            foreach (BandedGridColumn gridColumn in GridControl.GetBoundColumns())
            {
                var column = GridControl.GetDataSourceColumn(gridColumn);
                // An empty insert-after key is passed for every bound column, so placement comes
                // from each manager's stored band order.
                gridColumn.OwnerBand = addBand(column, string.Empty);
                updateColumnState(gridColumn);
                setColumnVisibility(gridColumn, column.IsVisible);
            }
        }

        private GridBand addBand(IPortfolioMonitorColumn dataColumn, string insertAfterKey)
        {
            // The top-level band comes from the column's owning manager under the parent key.
            // Indicators then get a child band under it keyed by the other identifier. Example:
            // with ByStudy the parent key is the ChartId and the child key is the IndicatorKey;
            // with ByIndicatorName they swap.
            var topLevelBand = getBandManager(dataColumn).AddBand(getBandKey(dataColumn, true), insertAfterKey);
            if (dataColumn.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                return _secondLevelBandGroupManager.AddChildBand(getBandKey(dataColumn, false), topLevelBand);
            }
            return topLevelBand;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "View is not null.")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.XtraUserControl.View.Bands.Add()", Justification = "Remove this suppression after adding support of top-level bands.")]
        private GridBand addRowHeadersBand()
        {
            // The band is forced to index 0 and made non-resizable, non-movable and fixed-width so
            // it stays the leftmost fixed strip.
            var rowHeadersBand = _rowHeadersBandManager.AddBand(_rowHeadersBandKey.ToString(), string.Empty);
            GridView.Bands.MoveTo(0, rowHeadersBand);
            rowHeadersBand.Name = "Row Headers Band";
            rowHeadersBand.Caption = string.Empty;
            rowHeadersBand.OptionsBand.AllowSize = false;
            rowHeadersBand.OptionsBand.AllowMove = false;
            rowHeadersBand.OptionsBand.FixedWidth = true;
            return rowHeadersBand;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "View is not null.")]
        private void checkAddRowHeadersColumn()
        {
            // An existing row headers column, such as one restored from a saved layout, is reused.
            // A new one is inserted at index 0 as an unbound 20-pixel fixed column. In both cases
            // it gets a freshly created band.
            if (!GridControl.ShallHaveRowHeadersColumn)
            {
                return;
            }

            var column = GridControl.GetRowHeadersColumn();
            if (column == null)
            {
                column = GridView.Columns.Insert(0);
                column.FieldName = _rowHeadersColumnKey.ToString();
                column.UnboundType = UnboundColumnType.Object;
                column.Name = "Row Headers Column";
                column.Caption = string.Empty;
                column.OptionsColumn.AllowEdit = false;
                column.OptionsColumn.AllowSort = DefaultBoolean.False;
                column.OptionsColumn.AllowSize = false;
                column.OptionsColumn.FixedWidth = true;
                column.MinWidth = 20;
                column.Width = 20;
                column.MaxWidth = 20;
            }

            column.OwnerBand = addRowHeadersBand();

            // Visibility follows the grid style, and VisibleIndex 0 keeps the column first inside
            // its band.
            setColumnVisibility(column, GridControl.GridStyle.ShowRowHeadersColumn);
            column.VisibleIndex = 0;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "View is not null.")]
        private void removeRowHeadersColumn()
        {
            // Removes both the column and its owner band. deserializeGridViewLayout calls this
            // before checkAddRowHeadersColumn so that the column restored from the stream is
            // replaced together with a band from the row headers manager.
            var column = GridView.Columns.ColumnByFieldName(_rowHeadersColumnKey.ToString());
            if (column == null)
            {
                return;
            }

            GridView.Bands.Remove(column.OwnerBand);
            GridView.Columns.Remove(column);
        }

        private string getBandKey(IPortfolioMonitorColumn column, bool forParent)
        {
            if (column.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                var indicatorColumn = (IPortfolioMonitorIndicatorColumn)column;
                // Non-indicator columns use UniqueName at both levels. For indicators, the parent
                // key is the ChartId when grouping ByStudy and the IndicatorKey otherwise, and the
                // child key is the other one; the equality test picks the right one for both
                // values of forParent.
                if ((GroupStyle == ColumnGroupStyle.ByStudy) == forParent)
                {
                    return indicatorColumn.ChartId.ToString();
                }
                return indicatorColumn.IndicatorKey.ToString();
            }

            return column.UniqueName;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "View is not null.")]
        [SuppressMessage("Microsoft.XtraUserControl.View.Columns", "CA1806:DoNotIgnoreMethodResults", MessageId = "(column)", Justification = "Microsoft.XtraUserControl.View.Columns throws exception if no column by field name was found. We add the column if exists, otherwise we do nothing.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Value to pass is vaidated in ctor.")]
        private void updateLayout(MethodUtil.Func layoutUpdateCoreMethod)
        {
            // Set only while a layout restore is in progress, so the GroupStyle setter does not
            // rebuild bands before the managers' orders have been read.
            if (_isUpdateLayoutSuppressed)
            {
                return;
            }

            Log.Info("[ColumnGroupManager.UpdateLayout] Started.");

            using (new ScopedGridViewUpdater(GridView))
            {
                layoutUpdateCoreMethod();
            }

            // The event fires after the updater is disposed, so handlers see the finished layout.
            raiseLayoutModifiedEvent();

            Log.Info("[ColumnGroupManager.UpdateLayout] Completed.");
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "View is not null.")]
        private void updateLayoutCore()
        {
            // Clears only the view bands; the managers keep their orders, and addBands rebuilds
            // bands in those orders.
            GridView.Bands.Clear();
            addBands();
            updateBandPositions();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "View is not null.")]
        [SuppressMessage("Microsoft.XtraUserControl.View.Bands", "CA1806:DoNotIgnoreMethodResults", MessageId = "View.Bands.Clear()", Justification = "Clears all right-hand side bands and indicator columns for the next building. They will be built up to the right-side bands.")]
        private void updateLayoutCoreOnPivot()
        {
            // The split reads the existing band tags, so it must run before Bands.Clear. By this
            // point _groupStyle already holds the new style, which addBands uses through
            // getBandKey.
            List<string> left, right, indicators;
            // Example: first level [L1,C1,L2,C2,L3] with C as indicator keys gives left [L1,L2],
            // indicators [C1,C2] and right [L3]. With old second level [I1,I2], the new first
            // level becomes [L1,L2,I1,I2,L3] and the second level becomes [C1,C2].
            splitBandKeysOnPivot(out left, out indicators, out right);

            var rightOld = _secondLevelBandGroupManager.BandsOrder;
            var newOrder = new List<string>(left);
            newOrder.AddRange(rightOld);
            newOrder.AddRange(right);

            GridView.Bands.Clear();
            _firstLevelBandGroupManager.SetBandOrder(newOrder);
            _secondLevelBandGroupManager.SetBandOrder(indicators);

            addBands();
            updateBandPositions();
        }

        private void splitBandKeysOnPivot(out List<string> leftSideKeys, out List<string> indicatorKeys, out List<string> rightSideKeys)
        {
            // Non-indicator keys are buffered in rightKeys. Each indicator key flushes the buffer
            // to the left side, so only non-indicator keys after the last indicator stay on the
            // right. Keys with no matching band are dropped.
            leftSideKeys = new List<string>();
            indicatorKeys = new List<string>();
            var rightKeys = new List<string>();
            foreach (var bandKey in _firstLevelBandGroupManager.BandsOrder)
            {
                var column = getColumnByBandKey(bandKey);
                if (column != null)
                {
                    if (column.Match(ColumnTypeFilter.IndicatorColumnFilter))
                    {
                        indicatorKeys.Add(bandKey);
                        leftSideKeys.AddRange(rightKeys);
                        rightKeys.Clear();
                    }
                    else
                    {
                        rightKeys.Add(bandKey);
                    }
                }
            }

            rightSideKeys = rightKeys;
        }

        private IPortfolioMonitorColumn getColumnByBandKey(string bandKey)
        {
            // Top-level bands are searched first, then child bands. A top-level indicator band
            // holds no columns itself, so its column is taken from its first child band.
            var columnBand = LayoutUtility.FindBandByTag(GridView.Bands, bandKey) ?? findChildBandByKey(bandKey);
            if (columnBand == null)
            {
                return null;
            }

            var gridColumn = columnBand.Columns.Count > 0 ? columnBand.Columns[0] : columnBand.Children[0].Columns[0];
            return GridControl.GetDataSourceColumn(gridColumn);
        }

        private GridBand findChildBandByKey(string bandKey)
        {
            foreach (GridBand band in GridView.Bands)
            {
                if (band.HasChildren)
                {
                    var childBand = LayoutUtility.FindBandByTag(band.Children, bandKey);
                    if (childBand != null)
                    {
                        return childBand;
                    }
                }
            }

            return null;
        }

        private void updateBandPositions()
        {
            // Same offset scheme as in SynchronizeColumns: each registered group after the groups
            // before it, and child bands from zero.
            foreach (var managerPair in _bandManagersMap)
            {
                managerPair.Second.UpdateBandPositions(getGroupOffset(managerPair.First));
            }

            _secondLevelBandGroupManager.UpdateBandPositions(0);
        }

        private IBandGroupManager getBandManager(IPortfolioMonitorColumn portfolioMonitorColumn)
        {
            // The first non-null filter that matches wins, so the mandatory filter is tested
            // before the draggable one. A column that matches neither fails the ensure check.
            IBandGroupManager bandManager = null;
            foreach (var managerPair in _bandManagersMap)
            {
                if (managerPair.First != null && portfolioMonitorColumn.Match(managerPair.First))
                {
                    bandManager = managerPair.Second;
                    break;
                }
            }
            return QUAREVIAUtils.EnsureArgumentNotNull(bandManager, "Cannot find proper band manager for column.");
        }

        private int getGroupOffset(ColumnTypeFilter columnTypeFilter)
        {
            // Adds up the band counts of the groups registered before the matching one, compared
            // with ==. Example: 1 row-headers band and 3 mandatory bands give an offset of 4 for
            // the draggable filter. When no pair matches, verification fails and 0 is returned.
            var groupOffset = 0;
            foreach (var pair in _bandManagersMap)
            {
                if (pair.First == columnTypeFilter)
                {
                    return groupOffset;
                }
                groupOffset += pair.Second.BandsCount;
            }

            QUAREVIAUtils.Verify(false, "Cannot find band group offset for specified columnTypeFilter: {0}", columnTypeFilter);
            return 0;
        }

        private StructureDifference findDifference()
        {
            var structureDifference = new StructureDifference();

            // Every manager's pending difference is reset before new keys are reported, so each
            // pass reflects only the current data source.
            foreach (var managerPair in _bandManagersMap)
            {
                managerPair.Second.ClearDifference();
            }

            _secondLevelBandGroupManager.ClearDifference();
            foreach (BandedGridColumn gridColumn in GridControl.GetBoundColumns())
            {
                var column = LayoutUtility.FindColumnByUniqueName(DataSource.Columns, gridColumn.FieldName);
                // A grid column is marked for removal when the data source has no column of that
                // name, or when it is an indicator not visible in the data source.
                if (column == null || (column.Match(ColumnTypeFilter.IndicatorColumnFilter) && !((IPortfolioMonitorIndicatorColumn)column).IsVisibleInDataSource))
                {
                    structureDifference.ColumnsToRemove.Add(gridColumn);
                }
            }

            foreach (var column in DataSource.Columns)
            {
                var indicatorType = column.Match(ColumnTypeFilter.IndicatorColumnFilter);
                // Indicators hidden in the data source are not reported, so their band keys are
                // missing from the managers' differences.
                if (!indicatorType || ((IPortfolioMonitorIndicatorColumn)column).IsVisibleInDataSource)
                {
                    findVisualStructureDifference(structureDifference, column);
                    if (indicatorType)
                    {
                        var secondLevelBandKey = getBandKey(column, false);
                        _secondLevelBandGroupManager.FindDifference(secondLevelBandKey);
                    }

                    var firstLevelBandKey = getBandKey(column, true);
                    getBandManager(column).FindDifference(firstLevelBandKey);
                }
            }

            // The row headers key is always reported, whether or not the grid is meant to have a
            // row headers column.
            _rowHeadersBandManager.FindDifference(_rowHeadersBandKey.ToString());

            return structureDifference;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Value is vaidated in caller method.")]
        private void findVisualStructureDifference(StructureDifference structureDifference, IPortfolioMonitorColumn column)
        {
            // A data-source column with no grid column is added; an existing one is queued only
            // when its visibility differs.
            var gridColumn = GridView.Columns.ColumnByFieldName(column.UniqueName);
            if (gridColumn == null)
            {
                structureDifference.ColumnsToAdd.Add(column);
                return;
            }

            if (gridColumn.Visible != column.IsVisible)
            {
                structureDifference.ColumnsToChangeVisibility.Add(column);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Value is vaidated in caller method.")]
        private void removeColumn(BandedGridColumn gridColumn)
        {
            // Hiding first clears the sort order and updates the parent band's visibility before
            // the band is detached.
            setColumnVisibility(gridColumn, false);

            var parentBand = gridColumn.OwnerBand.ParentBand;
            if (parentBand == null)
            {
                GridView.Bands.Remove(gridColumn.OwnerBand);
            }
            else
            {
                parentBand.Children.Remove(gridColumn.OwnerBand);
                // A parent band whose last child band was removed is deleted too, so no empty
                // indicator group remains.
                if (parentBand.Children.Count == 0)
                {
                    GridView.Bands.Remove(parentBand);
                }
            }

            GridView.Columns.Remove(gridColumn);
            // The column-to-parent-band-name entry is matched by UniqueName; if there is none,
            // FirstOrDefault returns a default pair with a null key and nothing is removed.
            var pair = GridControl.ColumnToParentBandNameMap.FirstOrDefault(p => p.Key.UniqueName == gridColumn.FieldName);
            if (pair.Key != null)
            {
                GridControl.ColumnToParentBandNameMap.Remove(pair.Key);
            }
        }


        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "View is not null.")]
        [SuppressMessage("Microsoft.XtraUserControl.View.Columns", "CA1806:DoNotIgnoreMethodResults", MessageId = "(column)", Justification = "Microsoft.XtraUserControl.View.Columns throws exception if no column by field name was found. We add the column if exists, otherwise we do nothing.")]
        [SuppressMessage("Microsoft.XtraUserControl.View.Columns", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.XtraUserControl.View.Columns.Add()", Justification = "Ignoring the result because we use it as an outer variable.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Value is vaidated in caller method.")]
        private BandedGridColumn addColumn(IPortfolioMonitorColumn column, GridBand insertAfterBand = null)
        {
            // The field name and name both use UniqueName, which is how findDifference and
            // ColumnByFieldName find this column later.
            var gridColumn = GridView.Columns.Add();
            gridColumn.FieldName = column.UniqueName;
            gridColumn.Name = column.UniqueName;
            gridColumn.Caption = string.Empty;
            gridColumn.SortMode = ColumnSortMode.Custom;
            gridColumn.OptionsColumn.AllowEdit = GridControl.IsColumnAllowEdit(column);

            setupSpecificColumnAppearance(gridColumn, column);

            insertAfterBand = insertAfterBand ?? GridView.SelectedBand;
            var insertAfterKey = string.Empty;
            if (insertAfterBand != null)
            {
                // Managers order top-level keys only, so when the anchor is a child band its
                // parent's tag is used as the insert-after key.
                insertAfterKey = insertAfterBand.ParentBand == null
                                     ? insertAfterBand.Tag.ToString()
                                     : insertAfterBand.ParentBand.Tag.ToString();
            }

            gridColumn.OwnerBand = addBand(column, insertAfterKey);
            setColumnVisibility(gridColumn, column.IsVisible);

            updateColumnState(gridColumn);

            return gridColumn;
        }

        private void setupSpecificColumnAppearance(GridColumn gridColumn, IPortfolioMonitorColumn column)
        {
            // The filters are tested in sequence and can overlap, so a later match overrides
            // ShowButtonMode set by an earlier one. A column that gets no editor falls back to the
            // text editor.
            if (column.Match(ColumnTypeFilter.TradingSpinColumnFilter))
            {
                gridColumn.ShowButtonMode = ShowButtonModeEnum.ShowOnlyInEditor;
                gridColumn.ColumnEdit = GridControl.RepositoryItems["_spinCellEditor"];
            }
            if (column.Match(ColumnTypeFilter.PriceColumnFilter))
            {
                gridColumn.ShowButtonMode = ShowButtonModeEnum.ShowOnlyInEditor;
            }
            if (column.Match(ColumnTypeFilter.WorkingOrdersColumnFilter))
            {
                gridColumn.ShowButtonMode = ShowButtonModeEnum.ShowAlways;
                gridColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
                gridColumn.ColumnEdit = GridControl.RepositoryItems["_textCellEditor"];
            }
            if (column.Match(ColumnTypeFilter.TradingButtonColumnFilter))
            {
                gridColumn.ShowButtonMode = ShowButtonModeEnum.ShowAlways;
                gridColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            }
            if (column.Match(ColumnTypeFilter.UserValueColumnFilter))
            {
                gridColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            }
            if (gridColumn.ColumnEdit == null)
            {
                gridColumn.ColumnEdit = GridControl.RepositoryItems["_textCellEditor"];
            }
        }

        private void updateColumnState(BandedGridColumn gridColumn)
        {
            // Symbol columns only get a minimum width; every other column gets basic formatting
            // and the kind-specific settings below.
            if (!GridControl.IsSymbolColumn(gridColumn))
            {
                var column = GridControl.GetDataSourceColumn(gridColumn);
                GridControl.ApplyBasicFormattingToColumn(column);

                if (column.Match(ColumnTypeFilter.WorkingOrdersColumnFilter))
                {
                    gridColumn.MinWidth = 12;
                    gridColumn.OptionsColumn.AllowSort = DefaultBoolean.False;
                }
                if (column.Match(ColumnTypeFilter.TradingColumnFilter))
                {
                    // Trading columns share a header colour derived from the style's header
                    // colour, applied to both the column and its owner band when it has one.
                    var backColor = ColorUtilities.ChangeBrightness(GridControl.GridStyle.HeaderBackColor, 60, 10);
                    gridColumn.AppearanceHeader.BackColor = backColor;
                    if(gridColumn.OwnerBand != null)
                    {
                        gridColumn.OwnerBand.AppearanceHeader.BackColor = backColor;
                    }
                }
                if (column.Match(ColumnTypeFilter.TradingButtonColumnFilter))
                {
                    gridColumn.OptionsColumn.AllowEdit = GridControl.IsColumnAllowEdit(GridControl.GetDataSourceColumn(gridColumn));
                    gridColumn.OptionsColumn.AllowSort = DefaultBoolean.False;
                }
                if (column.Match(ColumnTypeFilter.OrderPlaceInQueueColumnFilter))
                {
                    gridColumn.OptionsColumn.AllowSort = DefaultBoolean.False;
                }
            }
            else
            {
                gridColumn.MinWidth = 63;
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object)", Justification = "Log.Error call")]
        private void setUpIndicatorColumnCustomName(Tuple<BandedGridColumn, IPortfolioMonitorColumn> columnPair)
        {
            var gridColumn = columnPair.Item1;
            var column = columnPair.Item2;

            if (!column.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                return;
            }

            var ownerBand = gridColumn.OwnerBand;
            var parentBand = ownerBand.ParentBand;
            // Needs a parent band with at least two visible children; otherwise no preceding
            // sibling exists to copy from.
            if (parentBand == null || parentBand.Children.VisibleBandCount < 2)
            {
                return;
            }

            var gridBand = getPrecedingVisibleBand(ownerBand);
            if (gridBand == null)
            {
                return;
            }

            var prevColumn = GridControl.GetDataSourceColumn(gridBand);
            if (!prevColumn.Match(ColumnTypeFilter.IndicatorColumnFilter))
            {
                return;
            }

            string columnCustomIndicatorName = null;
            string prevColumnCustomIndicatorName = null;
            switch (_groupStyle)
            {
                case ColumnGroupStyle.ByStudy:
                    columnCustomIndicatorName = column.CustomName;
                    prevColumnCustomIndicatorName = prevColumn.CustomName;
                    break;
                case ColumnGroupStyle.ByIndicatorName:
                    columnCustomIndicatorName = ((IPortfolioMonitorIndicatorColumn)column).CustomIndicatorName;
                    prevColumnCustomIndicatorName = ((IPortfolioMonitorIndicatorColumn)prevColumn).CustomIndicatorName;
                    break;
                default:
                    Log.Error("[ColumnGroupManager.setUpIndicatorColumnCustomName] Unexpected ColumnGroupStyle: {0}.", _groupStyle);
                    break;
            }

            // Renames only when the previous name is set and the new one is empty, so an explicit
            // name is never overwritten.
            if (!string.IsNullOrEmpty(prevColumnCustomIndicatorName) && string.IsNullOrEmpty(columnCustomIndicatorName))
            {
                GridControl.ApplyColumnNewName(column, prevColumnCustomIndicatorName);
            }
        }

        private static GridBand getPrecedingVisibleBand(GridBand gridBand)
        {
            // Requires a non-null ParentBand. Returns the visible sibling whose VisibleIndex is
            // exactly one less, or null when the band is first.
            foreach (GridBand innerBand in gridBand.ParentBand.Children)
            {
                if (innerBand.Visible && innerBand.VisibleIndex == gridBand.VisibleIndex - 1)
                {
                    return innerBand;
                }
            }

            return null;
        }

        private static bool needSynchronization(StructureDifference structureDifference)
        {
            return (structureDifference.ColumnsToAdd.Count > 0)
                || (structureDifference.ColumnsToChangeVisibility.Count > 0)
                || (structureDifference.ColumnsToRemove.Count > 0);
        }

        private void raiseLayoutModifiedEvent()
        {
            EventsHelper.InvokeEventHandler(LayoutModified, this, EventArgs.Empty);
        }

        [SuppressMessage("Microsoft.XtraUserControl.View.Bands", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.XtraUserControl.View.Bands.Clear()", Justification = "Called just to delete all grid bands.")]
        [SuppressMessage("Microsoft.XtraUserControl.View.Columns", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.XtraUserControl.View.Columns.Clear()", Justification = "Called just to delete all grid columns.")]
        private void clearLayout()
        {
            GridView.Bands.Clear();
            GridView.Columns.Clear();
            _firstLevelBandGroupManager.Clear();
            _secondLevelBandGroupManager.Clear();
        }

        private static void setColumnVisibility(BandedGridColumn gridColumn, bool visible)
        {
            // Band visibility follows the column. A parent band stays visible while any child band
            // is visible, and hiding a column resets its sort order. OwnerBand must already be
            // set.
            gridColumn.OwnerBand.Visible = visible;
            var parentBand = gridColumn.OwnerBand.ParentBand;
            if (parentBand != null)
            {
                parentBand.Visible = hasVisibleChildBands(parentBand);
            }

            gridColumn.Visible = visible;
            if (!visible)
            {
                gridColumn.SortOrder = ColumnSortOrder.None;
            }
        }

        private static bool hasVisibleChildBands(GridBand band)
        {
            foreach (GridBand childBand in band.Children)
            {
                if (childBand.Visible)
                {
                    return true;
                }
            }
            return false;
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Microsoft.XtraUserControl.View.ColumnsCollection.Add(DevExpress.XtraGrid.Columns.GridColumn)", Justification = "Collection autoitself add gridcolumn")]
        private void deserializeIndicatorsLayoutUnversioned(IBitReader archive)
        {
            deserializeGridViewLayout(archive);
            deserializeAndApplyIndicatorBandsOrder(archive);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Memory stream is not redundant. It is additionally checked by Verify method.")]
        private void deserializeGridViewLayout(IBitReader archive)
        {
            // The view layout is stored as a counted byte array and restored through a memory
            // stream; SetupGridOptions is reapplied afterwards so selection options match the
            // current grid.
            using (var stream = new MemoryStream(archive.ReadCountedByteArray()))
            {
                GridView.RestoreLayoutFromStream(stream);
                SetupGridOptions();
            }

            // The row headers column is rebuilt and the group style is read, with rebuilding
            // suppressed, so the setter only stores the value until the managers' orders are read.
            _isUpdateLayoutSuppressed = true;
            removeRowHeadersColumn();
            checkAddRowHeadersColumn();
            GroupStyle = (ColumnGroupStyle)Enum.Parse(typeof(ColumnGroupStyle), archive.ReadString());
            _isUpdateLayoutSuppressed = false;
        }

        private void deserializeVersion0(IBitReader archive, SortingTypeManager sortingTypeManager)
        {
            deserializeIndicatorsLayoutUnversioned(archive);

            // Version 0 has no sorting data, so ascending sort by column on the symbol column is
            // applied.
            sortingTypeManager.SetSortingData(SortingType.ByColumn, ColumnSortOrder.Ascending);
            GridControl.GetSymbolColumn().SortOrder = ColumnSortOrder.Ascending;

            restoreOldBandTags(sortingTypeManager);
            SetupColumns();
        }

        private void deserializeVersion1(IBitReader archive, SortingTypeManager sortingTypeManager)
        {
            deserializeIndicatorsLayoutUnversioned(archive);

            // Version 1 stores one flag: true means sort by column, false means sort by row
            // header.
            var sortingType = archive.ReadBool() ? SortingType.ByColumn : SortingType.ByRowHeader;
            sortingTypeManager.SetSortingData(sortingType, sortingTypeManager.GetSortOrderForDeserialize());

            restoreOldBandTags(sortingTypeManager);
        }

        private void deserializeVersion2(IBitReader archive, SortingTypeManager sortingTypeManager)
        {
            deserializeIndicatorsLayoutUnversioned(archive);
            sortingTypeManager.DeserializeUnversioned(archive);

            restoreOldBandTags(sortingTypeManager);
        }

        private void deserializeVersion3(IBitReader archive, SortingTypeManager sortingTypeManager)
        {
            // Version 3 stores label band keys after the indicator orders, and they are placed
            // ahead of the first-level indicator keys.
            deserializeGridViewLayout(archive);
            deserializeAndApplyIndicatorAndLabelBandsOrder(archive);

            sortingTypeManager.DeserializeUnversioned(archive);

            AssignTagsToBands();
        }

        private void deserializeVersion4(IBitReader archive)
        {
            // Must mirror serializeRecentVersion: view layout and group style, then first-level
            // and second-level orders.
            deserializeGridViewLayout(archive);

            _firstLevelBandGroupManager.Deserialize(archive);
            _secondLevelBandGroupManager.Deserialize(archive);

            AssignTagsToBands();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Methods are short.")]
        private TypedPair<IList<string>, IList<string>> deserializeIndicatorBandsOrder(IBitReader archive)
        {
            // Chart ids are always read before indicator keys. They are assigned to levels by the
            // group style already restored from the archive: ByStudy puts chart ids on the first
            // level.
            var chartIdsOrder = ArchiveUtils.ReadListOfT(archive, arch => (new ChartId(arch)).ToString());
            var studyIndicatorKeysOrder = ArchiveUtils.ReadListOfT(archive, arch => (new StudyIndicatorKey(arch)).ToString());

            return GroupStyle == ColumnGroupStyle.ByStudy
                       ? new TypedPair<IList<string>, IList<string>>(chartIdsOrder, studyIndicatorKeysOrder)
                       : new TypedPair<IList<string>, IList<string>>(studyIndicatorKeysOrder, chartIdsOrder);
        }

        private void deserializeAndApplyIndicatorBandsOrder(IBitReader archive)
        {
            var bandsOrder = deserializeIndicatorBandsOrder(archive);
            _firstLevelBandGroupManager.SetBandOrder(bandsOrder.First);
            _secondLevelBandGroupManager.SetBandOrder(bandsOrder.Second);
        }

        private void deserializeAndApplyIndicatorAndLabelBandsOrder(IBitReader archive)
        {
            var bandsOrder = deserializeIndicatorBandsOrder(archive);
            var labelBandsOrder = ArchiveUtils.ReadListOfT(archive, arch => arch.ReadString());

            // Label keys come first, so for example labels [L1,L2] and first-level keys [C1] give
            // the order [L1,L2,C1].
            labelBandsOrder.AddRange(bandsOrder.First);
            _firstLevelBandGroupManager.SetBandOrder(labelBandsOrder);
            _secondLevelBandGroupManager.SetBandOrder(bandsOrder.Second);
        }

        private void restoreOldBandTags(SortingTypeManager sortingTypeManager)
        {
            // Older formats tag first-level bands from offset 3, then synchronize so that missing
            // or changed columns are applied before reordering.
            _firstLevelBandGroupManager.AssignTagsToBands(3);
            _secondLevelBandGroupManager.AssignTagsToBands(0);

            SynchronizeColumns(sortingTypeManager);

            // The data-source columns at indices 1 and 2 are moved to the front. Because each is
            // inserted at 0, the result is [column 2, column 1, rest...], and the layout is then
            // rebuilt.
            var bandsOrder = new List<string>(_firstLevelBandGroupManager.BandsOrder);
            bandsOrder.Remove(DataSource.Columns[1].UniqueName);
            bandsOrder.Remove(DataSource.Columns[2].UniqueName);
            bandsOrder.Insert(0, DataSource.Columns[1].UniqueName);
            bandsOrder.Insert(0, DataSource.Columns[2].UniqueName);
            _firstLevelBandGroupManager.SetBandOrder(bandsOrder);

            updateLayoutCore();
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Memory stream is not redundant.")]
        private void serializeRecentVersion(IBitWriter archive)
        {
            using (var stream = new MemoryStream())
            {
                // MemoryStream.ToArray still returns the contents after Close, so the bytes are
                // available once the stream is closed.
                GridView.SaveLayoutToStream(stream);
                stream.Close();
                archive.WriteCountedByteArray(stream.ToArray());
            }

            // Stored as the enum name and read back with Enum.Parse, so renaming a
            // ColumnGroupStyle member stops older archives from loading.
            archive.WriteString(_groupStyle.ToString());

            _firstLevelBandGroupManager.Serialize(archive);
            _secondLevelBandGroupManager.Serialize(archive);
        }

        /// <summary>
        /// Written by Serialize; Deserialize accepts only this value, so a new format needs both a
        /// new value and a new reader.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 4;

        /// <summary>
        /// Fixed identifiers used as strings: the column key as the row headers field name and the
        /// band key as that band's manager key.
        /// </summary>
        private static readonly Guid _rowHeadersColumnKey = new Guid("87E12BF5-0AB4-440C-AEA6-061A7128C7A3");
        private static readonly Guid _rowHeadersBandKey = new Guid("7F6252D6-C9A0-4C95-9145-7903CEC547A5");

        private const int SYMBOL_COLUMN_OFFSET = 15;

        /// <summary>
        /// Order matters: getBandManager takes the first matching filter and getGroupOffset sums
        /// band counts of earlier entries.
        /// </summary>
        private readonly IList<TypedPair<ColumnTypeFilter, IBandGroupManager>> _bandManagersMap;
        private readonly FirstLevelBandGroupManager _rowHeadersBandManager;
        private readonly IBandGroupManager _mandatoryColumnsBandGroupManager;
        private readonly FirstLevelBandGroupManager _firstLevelBandGroupManager;
        private readonly SecondLevelBandGroupManager _secondLevelBandGroupManager;
        private readonly ViewScrollManager _viewScrollManager;

        private ColumnGroupStyle _groupStyle;
        /// <summary>
        /// True only inside deserializeGridViewLayout, so the GroupStyle setter skips its rebuild
        /// there.
        /// </summary>
        private bool _isUpdateLayoutSuppressed;
        private readonly ColumnTypeFilter _draggableColumnFilter;
    }
}
