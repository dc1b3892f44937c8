/*
 * Keeps a tree of indicator rows and one column per chart in step with the general study template
 * and each chart's study manager for the current symbol, and saves and restores the tree's layout.
 * A structure refresh runs inside one BeginUpdateStructure/EndUpdateStructure bracket. It drops
 * columns for charts that are gone and rows whose indicators left the template, then rebuilds the
 * row lookup cache and adds columns for new charts. It then rebinds cells to chart indicators,
 * recomputes visibility and inserts rows for newly visible outputs and conditions. RefreshData
 * then pulls fresh values into every cell. Deserialize rebuilds the structure with the saved
 * indicator keys forced in, then reparents rows and restores their flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.Cache;
using QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer;

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor
{
    /// <summary>
    /// Controller that is used to update virtual table (virtual tree structure and real time quotes). 
    /// </summary>
    internal sealed class VirtualTableController: IArchiveSerializable
    {
        /// <summary>
        /// Supplies the SymbolId that is paired with each chart id to fetch that chart's study
        /// manager.
        /// </summary>
        private readonly SymbolSupervisorAdapter _symbolSupervisorAdapter;
        private readonly IAnalyticsController _analyticsController;
        private readonly IThermometerOutput _thermometerOutput;
        private readonly IVirtualTable _virtualTable;
        /// <summary>
        /// Lookup from indicator to row. It is null until the first structure refresh and is
        /// replaced by a fresh instance on each one. addRootRow, addChildRow and removeRow keep it
        /// in step with the table, so code that reads it must run after refreshStructure.
        /// </summary>
        private VirtualTableCache _virtualTableCache;
        private const int SERIALIZATION_VERSION = 0;
        /// <summary>
        /// Child rows queued by removeLostRows when a row they hang under is lost. A lost row is
        /// taken out of this list again once it is itself removed. No other code here clears the
        /// list, so entries accumulate for the caller to read.
        /// </summary>
        private readonly List<IVirtualTableRow> _pendingRowsToRemove = new List<IVirtualTableRow>();

        public VirtualTableController(IVirtualTable virtualTable, SymbolSupervisorAdapter symbolSupervisorAdapter,
            IAnalyticsController analyticsController, IThermometerOutput thermometerOutput)
        {
            // Every dependency must be non-null, and the table must also implement IVirtualTableUI
            // or construction fails.
            _virtualTable = virtualTable.EnsureArgumentNotNull("virtualTable");
            _symbolSupervisorAdapter = symbolSupervisorAdapter.EnsureArgumentNotNull("symbolSupervisorAdapter");
            _analyticsController = analyticsController.EnsureArgumentNotNull("analyticsController");
            _thermometerOutput = thermometerOutput.EnsureArgumentNotNull("thermometerOutput");
            (_virtualTable as IVirtualTableUI).VerifyNotNull("Provided virtual table does not implement IVirtualTableUI interface.");
        }

        /// <summary>
        /// Determining whether there is some rows to remove.
        /// </summary>
        public bool HasPendingRowsToRemove
        {
            // True while removeLostRows has queued any row.
            get { return _pendingRowsToRemove.Count > 0; }
        }

        /// <summary>
        /// Gets collection of rows that should be removed during the next update.
        /// </summary>
        public IEnumerable<IVirtualTableRow> PendingRowsToRemove
        {
            // Returns the live list rather than a copy, so its contents change on the next
            // structure refresh.
            [DebuggerStepThrough]
            get { return _pendingRowsToRemove; }
        }

        /// <summary>
        /// Updates the thermometer quote first. It then asks every cell of every row and column to
        /// update its data, and only then calls Refresh once. For example, 3 rows by 2 columns
        /// gives 6 cell updates followed by a single table refresh.
        /// </summary>
        public void RefreshData()
        {
            _virtualTable.UpdateThermometerQuote(_thermometerOutput);

            for (int rowIndex = 0; rowIndex < _virtualTable.RowsCount; rowIndex++)
            {
                IVirtualTableRow row = _virtualTable.GetRow(rowIndex);
                for (int columnIndex = 0; columnIndex < _virtualTable.ColumnsCount; columnIndex++)
                {
                    row[columnIndex].UpdateCellData();
                }
            }

            _virtualTable.Refresh();
        }

        /// <summary>
        /// Passing null means no saved keys force rows in, and a newly added chart column may be
        /// scrolled into view when the refresh ends.
        /// </summary>
        public void RefreshStructure()
        {
            refreshStructure(null);
        }

        #region IArchiveSerializable Members

        /// <summary>
        /// Writes one version byte (0), then an Int32 row count, then one record per row in table
        /// row order.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            archive.VerifyArgumentNotNull("archive");

            archive.WriteByte(0);
            serializeRecentVersion(archive);
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            // The count goes first so that Deserialize knows how many records to read back.
            archive.WriteInt32(_virtualTable.RowsCount);
            foreach (RowSerializationInfo info in createSerializationInfo())
                info.Serialize(archive);
        }

        /// <summary>
        /// Record i describes table row i. This position is what ParentIndex refers to when the
        /// records are read back.
        /// </summary>
        private IEnumerable<RowSerializationInfo> createSerializationInfo()
        {
            IList<IVirtualTableRow> rootRows = _virtualTable.GetRootRows();

            IList<RowSerializationInfo> info = new List<RowSerializationInfo>();

            for (int i = 0; i < _virtualTable.RowsCount; i++)
            {
                IVirtualTableRow row = _virtualTable.GetRow(i);
                RowSerializationInfo rowInfo = new RowSerializationInfo();
                info.Add(rowInfo);
                rowInfo.IsCollapsed = row.IsCollapsed;
                rowInfo.IsVisible = row.IsVisible;
                rowInfo.IsIndicatorVisible = row.IsIndicatorVisible;
                rowInfo.Key = row.Indicator.IndicatorKey;

                if (row.ParentRow != null)
                {
                    // A child stores its parent's table row index and its own position among the
                    // parent's children.
                    rowInfo.ParentIndex = (uint)row.ParentRow.Index;
                    int index = row.ParentRow.GetChildIndex(row);
                    rowInfo.TreeIndex = index;
                }
                else
                {
                    // uint.MaxValue marks a root row. TreeIndex is then its position among the
                    // root rows, so the third root row gets 2.
                    rowInfo.ParentIndex = uint.MaxValue;
                    int index = rootRows.IndexOf(row);
                    rowInfo.TreeIndex = index;
                }
            }

            return info;
        }

        public void Deserialize(IBitReader archive)
        {
            archive.VerifyArgumentNotNull("archive");

            // Only version 0 is read; any other byte reaches Verify with false and a message
            // naming that version.
            byte version = archive.ReadByte();
            if (version == 0)
            {
                deserializeVersion0(archive);
                return;
            }

            QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(VirtualTableController));
        }

        private void deserializeVersion0(IBitReader archive)
        {
            int rowsCount = archive.ReadInt32();

            // An empty saved table has no layout to restore. The code then does a plain refresh of
            // structure and data, which may also reveal a new column.
            if (rowsCount == 0)
            {
                refreshStructure(null);
                RefreshData();
                return;
            }

            List<RowSerializationInfo> rowsInfo = new List<RowSerializationInfo>(rowsCount);
            List<StudyIndicatorKey> serializedIndicators = new List<StudyIndicatorKey>();

            // The records are read before the structure refresh so that their keys can force
            // matching rows to be created.
            readSerializedRows(archive, rowsCount, serializedIndicators, rowsInfo);

            refreshStructure(serializedIndicators);

            // The layout can only be applied once the rows for the saved keys exist and the cache
            // has been rebuilt.
            applyDeserializedInformationToRows(rowsInfo);
        }

        /// <summary>
        /// The first pass reads each record in order and collects its key. The second pass links
        /// each record to its parent record by stored index, which needs all records present
        /// because the parent can sit at any position. For example, ParentIndex 4 links to
        /// rowsInfo[4]. Root records keep Parent unset.
        /// </summary>
        private static void readSerializedRows(IBitReader archive, int rowsCount,
            ICollection<StudyIndicatorKey> serializedIndicators, IList<RowSerializationInfo> rowsInfo)
        {
            for (int i = 0; i < rowsCount; i++)
            {
                RowSerializationInfo rowInfo = new RowSerializationInfo(archive);
                serializedIndicators.Add(rowInfo.Key);
                rowsInfo.Add(rowInfo);
            }

            foreach (RowSerializationInfo rowInfo in rowsInfo)
            {
                if (rowInfo.ParentIndex != uint.MaxValue)
                {
                    rowInfo.Parent = rowsInfo[(int)rowInfo.ParentIndex];
                }
            }
        }

        #endregion

        /// <summary>
        /// An empty cell never counts as modified. A condition cell compares Condition parameters,
        /// and any other cell compares Study parameters, against the template data; any difference
        /// returns true.
        /// </summary>
        private static bool isCustomModified(IndicatorData templateIndicatorData, IndicatorData indicatorData)
        {
            if (indicatorData.IsEmpty)
            {
                return false;
            }

            if (indicatorData.IsCondition)
            {
                return !CompareUtility.AreParametersEquals(templateIndicatorData.Condition, indicatorData.Condition);
            }

            return !CompareUtility.AreParametersEquals(templateIndicatorData.Study, indicatorData.Study);
        }

        /// <summary>
        /// Flattens the manager into IndicatorData for every output and every condition of every
        /// curve of each non-hidden study. getLostRows treats this list as the set of indicators
        /// that still exist.
        /// </summary>
        private static List<IndicatorData> getOutputsAndConditions(IStudyManager manager)
        {
            List<IndicatorData> list = new List<IndicatorData>();

            foreach (IStudy study in manager.Studies)
            {
                if (study.IsHidden)
                {
                    continue;
                }

                foreach (IStudyCurve curve in study.Curves)
                {
                    foreach (IStudyOutput output in curve.StudyOutputs)
                    {
                        list.Add(new IndicatorData(manager, study, curve, null, output));
                    }

                    foreach (ICondition condition in curve.Conditions)
                    {
                        list.Add(new IndicatorData(manager, study, curve, condition, null));
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Order matters here. Lost columns and rows are removed before the cache is built, so the
        /// cache only holds surviving rows. Columns are added before cell binding so that new
        /// columns get bound too. Existing rows get their visibility before addRows, which reads
        /// their stored flags. Modification flags come last because they read the final cell
        /// bindings.
        /// </summary>
        private void refreshStructure(ICollection<StudyIndicatorKey> serializedIndicators)
        {
            Log.Info("[VirtualTableController.RefreshStructure] Started");
            // The null chart id gives the general template. It drives both lost-row detection and
            // row creation.
            IStudyManager templateStudyManager = _analyticsController.GetTemplateManager(null);
            // Declared outside the try so the finally block can read it.
            bool needToShowLastColumn = false;
            _virtualTable.BeginUpdateStructure();
            try
            {
                removeLostColumns();
                removeLostRows(templateStudyManager);

                _virtualTableCache = new VirtualTableCache(_virtualTable);

                needToShowLastColumn = addNewColumns();

                updateCellsSubscription();

                updateRowsVisibility(_virtualTable.GetRootRows());
                addRows(templateStudyManager, serializedIndicators);
                _virtualTable.UpdateColumnsMetadata();
                _virtualTable.UpdateRowsMetadata();
                updateCellsModificationFlags();
                _virtualTable.CanStudiesBeModified = _analyticsController.ContainsStudies;
            }
            finally
            {
                // Running in finally ends update mode even when a step throws. The last column is
                // revealed only on a plain refresh, so restoring a saved layout does not scroll
                // the table.
                _virtualTable.EndUpdateStructure();
                if (needToShowLastColumn && serializedIndicators == null)
                {
                    _virtualTable.RiseMakingColumnVisible(_virtualTable.ColumnsCount - 1);
                }
            }
            Log.Info("[VirtualTableController.RefreshStructure] Completed.");
        }
        /// <summary>
        /// Maps each record to today's row by key, with null where the indicator no longer has a
        /// row. It then reparents rows group by group and restores the per-row flags. Errors are
        /// logged rather than rethrown, and the finally block still ends the update and reloads
        /// cell data.
        /// </summary>
        private void applyDeserializedInformationToRows(List<RowSerializationInfo> rowsInfo)
        {
            _virtualTable.BeginUpdateStructure();
            try
            {
                for (int i = 0; i < rowsInfo.Count; i++)
                {
                    RowSerializationInfo info = rowsInfo[i];
                    info.Row = _virtualTableCache.GetRowByKey(info.Key);
                }

                // The grouping loop below moves each run of consecutive records that share the
                // same Parent in one call, so the order produced here decides how the rows are
                // grouped.
                rowsInfo.Sort(new RowSerializationInfoComparer());

                // Using bottom-up addition
                for (int i = 0; i < rowsInfo.Count;)
                {
                    RowSerializationInfo info = rowsInfo[i];
                    // A record whose row no longer exists is skipped on its own.
                    if (info.Row == null)
                    {
                        ++i;
                        continue;
                    }

                    // -1 is passed to ChangeParentRow as the root level, the same value addRootRow
                    // uses as its parent index.
                    int parentIndex = -1;

                    RowSerializationInfo parentRSInfo = info.Parent;
                    // A parent entry whose own row was not found leaves parentIndex -1, so its
                    // children go to the root level.
                    if (parentRSInfo != null && parentRSInfo.Row != null)
                    {
                        parentIndex = parentRSInfo.Row.Index;
                    }

                    // Next row(s) with the same parent
                    List<int> rows = new List<int>();
                    // i advances inside this loop, so the outer loop has no increment of its own.
                    // Records without a row are still consumed. For example, with [A(parent P),
                    // B(P), C(Q)], A and B move together and the next pass starts at C.
                    while (i < rowsInfo.Count && parentRSInfo == rowsInfo[i].Parent)
                    {
                        IVirtualTableRow row = rowsInfo[i].Row;
                        ++i;
                        if (row == null)
                        {
                            continue;
                        }

                        rows.Add(row.Index);
                    }

                    _virtualTable.ChangeParentRow(rows, parentIndex, 0);
                }

                // Runs after all reparenting so that row.Index is read from the final layout.
                foreach (RowSerializationInfo info in rowsInfo)
                {
                    IVirtualTableRow row = info.Row;

                    if (row != null)
                    {
                        row.IsIndicatorVisible = info.IsIndicatorVisible;

                        // The collapsed state is toggled only when it differs from the saved
                        // value.
                        if (row.IsCollapsed != info.IsCollapsed)
                        {
                            _virtualTable.ChangeRowCollapsedState(row.Index ,true);
                        }

                        // A row saved as hidden also has all its cells unbound here.
                        setRowVisibleState(row, info.IsVisible);
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Error("[VirtualTableController.applyDeserializedInformationToRows] Failed to apply deserialized information: " + ex.Message);
            }
            finally
            {
                _virtualTable.EndUpdateStructure();
                RefreshData();
            }
        }

        /// <summary>
        /// Hiding a row sets every cell's indicator to Empty. Cells are bound again only by
        /// updateCellsSubscription or updateRowSubscription.
        /// </summary>
        private void setRowVisibleState(IVirtualTableRow row, bool isVisible)
        {
            _virtualTable.SetRowVisibleState(row.Index, isVisible);

            if (!isVisible)
            {
                for (int i = 0; i < _virtualTable.ColumnsCount; i++)
                {
                    row[i].Indicator = IndicatorData.Empty;
                }
            }
        }

        /// <summary>
        /// For each non-hidden template study, every curve gets its output rows first and then its
        /// condition rows. The conditions are placed relative to the curve's first visible output
        /// row. lastOutputRow is shared across the curves of one study, so new outputs line up
        /// after the study's previous visible output; it starts as null for each study.
        /// </summary>
        private void addRows(IStudyManager templateStudyManager, ICollection<StudyIndicatorKey> serializedIndicators)
        {
            foreach (IStudy study in templateStudyManager.Studies)
            {
                if (study.IsHidden)
                {
                    continue;
                }
                IVirtualTableRow lastOutputRow = null;
                for (int j = 0; j < study.Curves.Count; j++)
                {
                    IStudyCurve curve = study.Curves[j];
                    IVirtualTableRow row = addRowsForOutputs(templateStudyManager, study, curve, j, ref lastOutputRow, serializedIndicators);
                    // So that user doesn't have to re-add the conditions all over again.
                    addRowsForConditions(templateStudyManager, study, curve, row, serializedIndicators);
                }
            }
        }


        /// <summary>
        /// Checks every chart's study manager for the current symbol and returns true as soon as
        /// one chart's matching output or condition is visible. It returns false when there are no
        /// charts, or when the indicator is missing or hidden in all of them.
        /// </summary>
        private bool isIndicatorRowVisible(StudyIndicatorKey indicatorKey, bool isCondition)
        {
            foreach (ChartId chartId in _analyticsController.GetChartIds())
            {
                IStudyManager sm = _analyticsController.GetStudyManager(chartId, _symbolSupervisorAdapter.SymbolId);
                IStudy study = sm.GetStudyByTag(indicatorKey.StudyPositionInTree);
                IStudyCurve curve = study.Curves.GetCurveByTag(indicatorKey.CurveTag);

                IndicatorData data;
                if (isCondition)
                {
                    ICondition condition = curve.Conditions.Find(indicatorKey.IndicatorName);
                    data = condition == null ? IndicatorData.Empty : new IndicatorData(sm, study, curve, condition, null);
                }
                else
                {
                    IStudyOutput output = curve.StudyOutputs.Find(indicatorKey.IndicatorName);
                    data = output == null ? IndicatorData.Empty : new IndicatorData(sm, study, curve, null, output);
                }

                if (data.IsVisible)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// addedRootRows starts at the current root count and grows with each root insertion, so
        /// several root condition rows from one curve land in order. A condition gets a row if the
        /// template shows it, it was saved, or any chart shows it. The per-chart check runs only
        /// when no row exists yet; existing rows are left untouched.
        /// </summary>
        private void addRowsForConditions(IStudyManager templateStudyManager, IStudy study, IStudyCurve curve,
            IVirtualTableRow firstOutputRow, ICollection<StudyIndicatorKey> serializedIndicators)
        {
            int addedRootRows = _virtualTable.GetRootRows().Count;
            for (int k = 0; k < curve.Conditions.Count; k++)
            {
                ICondition condition = curve.Conditions[k];
                IndicatorData conditionData = new IndicatorData(templateStudyManager, study, curve, condition, null);
                StudyIndicatorKey key = conditionData.IndicatorKey;
                IVirtualTableRow tableRow = _virtualTableCache.GetRowByCondition(conditionData);

                bool isWasDeserializated = serializedIndicators != null && serializedIndicators.Contains(key);
                bool isIndicatorVisible = conditionData.IsVisible || isWasDeserializated;
                if (!isIndicatorVisible && tableRow == null)
                {
                    isIndicatorVisible = isIndicatorRowVisible(key, true);
                }
                if (isIndicatorVisible && tableRow == null)
                {
                    if (firstOutputRow == null)
                    {
                        int newRowNodeIndex;
                        // Root-study conditions go before the first root row that is an output,
                        // which keeps conditions above outputs. With roots [cond, cond, output]
                        // the index is 2; with no output roots the row is appended.
                        if (study.IsRootStudy)
                        {
                            newRowNodeIndex = getFirstOutputRootRowNodeIndex();
                            if (newRowNodeIndex == -1)
                            {
                                newRowNodeIndex = addedRootRows;
                            }
                        }
                        else
                        {
                            newRowNodeIndex = addedRootRows;
                        }
                        addRootRow(conditionData, newRowNodeIndex);
                        addedRootRows++;
                    }
                    else
                    {
                        // When the curve has a visible output row, the condition is attached next
                        // to or under it.
                        addConditionRow(conditionData, firstOutputRow);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the position among root rows, not the table row index. It returns -1 when there
        /// are no root rows or all of them are conditions.
        /// </summary>
        private int getFirstOutputRootRowNodeIndex()
        {
            IList<IVirtualTableRow> rowRoots = _virtualTable.GetRootRows();
            for (int i = 0; i < rowRoots.Count; i++)
            {
                if (!rowRoots[i].Indicator.IsCondition)
                {
                    return i;
                }
            }

            return -1;
        }

        private IVirtualTableRow addRowsForOutputs(IStudyManager templateStudyManager, IStudy study, IStudyCurve curve,
            int curveIndex, ref IVirtualTableRow previousVisibleOutputRow, ICollection<StudyIndicatorKey> serializedIndicators)
        {
            IVirtualTableRow addedVisibleRow = null;
            // Root studies get no output rows, so their conditions fall back to root placement in
            // addRowsForConditions.
            if (study.IsRootStudy)
            {
                return null;
            }
            for (int i = 0; i < curve.StudyOutputs.Count; i++)
            {
                IStudyOutput output = curve.StudyOutputs[i];
                IndicatorData outputData = new IndicatorData(templateStudyManager, study, curve, null, output);
                StudyIndicatorKey key = outputData.IndicatorKey;
                // A saved output is appended at root level without a cache lookup, and the saved
                // parent links place it later. Such rows neither become the anchor for following
                // outputs nor the returned row.
                if (serializedIndicators != null && serializedIndicators.Contains(key))
                {
                    addRootRow(outputData);
                    continue;
                }
                IVirtualTableRow tableRow = _virtualTableCache.GetRowByOutput(outputData);
                // For a new output, visibility comes from the template flag or any chart. An
                // existing row keeps its stored flag.
                bool isIndicatorVisible = tableRow == null
                    ?
                        outputData.IsVisible || isIndicatorRowVisible(key, false)
                    :   // to reduce cost of operations and skip data calculation
                        tableRow.IsIndicatorVisible;

                if (isIndicatorVisible == true)
                {
                    if (tableRow == null)
                    {
                        // The first new visible output of a study goes before the next already
                        // visible output row of the same study, or is appended at root if there is
                        // none. Later ones follow the previous visible output. For example, with
                        // new O1 and existing visible O2, O1 is inserted before O2.
                        if (previousVisibleOutputRow == null)
                        {
                            IVirtualTableRow rowAfterCurrentOutput = findSuccessiveVisibleRow(curveIndex, i, templateStudyManager, study);
                            if (rowAfterCurrentOutput != null)
                            {
                                tableRow = addSiblingRow(outputData, rowAfterCurrentOutput, false);
                            }
                            else
                            {
                                tableRow = addRootRow(outputData);
                            }
                        }
                        else
                        {
                            tableRow = addSiblingRow(outputData, previousVisibleOutputRow, true);
                        }

                    }

                    // Only rows that ended up visible become the anchor and the returned row;
                    // updateRowVisibility hides rows whose parent is hidden.
                    if (tableRow.IsVisible)
                    {
                        previousVisibleOutputRow = tableRow;
                    }

                    if (addedVisibleRow == null && tableRow.IsVisible)
                    {
                        addedVisibleRow = tableRow;
                    }
                }
            }
            return addedVisibleRow;
        }

        /// <summary>
        /// If the output row is a child, the condition becomes its next sibling. If the output row
        /// is at root level, the condition is appended as its last child.
        /// </summary>
        private void addConditionRow(IndicatorData conditionData, IVirtualTableRow outputRow)
        {
            outputRow.VerifyArgumentNotNull("outputRow");

            if (outputRow.ParentRow != null)
            {
                addSiblingRow(conditionData, outputRow, true);
                return;
            }

            addChildRow(conditionData, outputRow, outputRow.ChildRowsCount);
        }

        private IVirtualTableRow addRootRow(IndicatorData indicatorData)
        {
            // Appends after all current root rows.
            return addRootRow(indicatorData, _virtualTable.RootRowsCount);
        }

        private IVirtualTableRow addRootRow(IndicatorData indicatorData, int newRowNodeIndex)
        {
            // The parent index -1 makes this a root row. The row is registered in the cache before
            // binding and visibility, which use it.
            IVirtualTableRow row = _virtualTable.AddRow(indicatorData, false, -1, newRowNodeIndex);
            _virtualTableCache.AddRow(row);
            updateNewRowVisibility(row);

            return row;
        }

        private IVirtualTableRow addChildRow(IndicatorData indicatorData, IVirtualTableRow parentRow, int newRowNodeIndex)
        {
            parentRow.VerifyArgumentNotNull("parentRow");

            IVirtualTableRow row = _virtualTable.AddRow(indicatorData, false, parentRow.Index, newRowNodeIndex);
            _virtualTableCache.AddRow(row);
            updateNewRowVisibility(row);

            return row;
        }

        private void updateNewRowVisibility(IVirtualTableRow row)
        {
            // Binding comes first, so a row that turns out hidden then has its freshly bound cells
            // cleared by setRowVisibleState.
            updateRowSubscription(row);
            updateRowVisibility(row);
        }

        /// <summary>
        /// Works out the insert position from the reference row's place among the root rows or
        /// among its parent's children, plus one when inserting after it. For example, a reference
        /// at child position 2 with addAfterReferenceRow set gives position 3.
        /// </summary>
        private IVirtualTableRow addSiblingRow(IndicatorData indicatorData, IVirtualTableRow referenceRow, bool addAfterReferenceRow)
        {
            referenceRow.VerifyArgumentNotNull("referenceRow");

            IVirtualTableRow parentRow = referenceRow.ParentRow;

            if (parentRow == null)
            {
                int newRowNodeIndex = _virtualTable.GetRootRows().IndexOf(referenceRow);
                if (addAfterReferenceRow)
                {
                    newRowNodeIndex++;
                }
                return addRootRow(indicatorData, newRowNodeIndex);
            }

            int referenceRowIndex = parentRow.GetChildIndex(referenceRow);
            if (addAfterReferenceRow)
            {
                referenceRowIndex++;
            }
            return addChildRow(indicatorData, parentRow, referenceRowIndex);
        }

        private IVirtualTableRow findSuccessiveVisibleRow(int startCurveIndex, int startOutputIndex,
            IStudyManager templateStudyManager, IStudy study)
        {
            // Scans forward from the given curve and output, skipping hidden or switched-off
            // curves, and restarts at output 0 on each later curve. It returns the first output
            // that already has a visible row, or null.
            for (int j = startCurveIndex; j < study.Curves.Count; j++)
            {
                IStudyCurve curve = study.Curves[j];
                if (curve.IsHidden || curve.IsSwitchedOff)
                {
                    continue;
                }
                if (j > startCurveIndex)
                {
                    startOutputIndex = 0;
                }
                for (int i = startOutputIndex; i < curve.StudyOutputs.Count; i++)
                {
                    IStudyOutput output = curve.StudyOutputs[i];
                    IndicatorData outputData = new IndicatorData(templateStudyManager, study, curve, null, output);
                    IVirtualTableRow tableRow = _virtualTableCache.GetRowByOutput(outputData);
                    if (tableRow != null && tableRow.IsVisible)
                    {
                        return tableRow;
                    }
                }
            }
            return null;
        }

        private void updateCellsModificationFlags()
        {
            for (int columnIndex = 0; columnIndex < _virtualTable.ColumnsCount; columnIndex++)
            {
                IVirtualTableColumn column = _virtualTable.GetColumn(columnIndex);
                // Each column is compared against the template of its own chart.
                IStudyManager templateStudyManager = _analyticsController.GetTemplateManager(column.ChartId);
                for (int rowIndex = 0; rowIndex < _virtualTable.RowsCount; rowIndex++)
                {
                    IVirtualTableCell cell = _virtualTable.GetRow(rowIndex)[columnIndex];
                    IndicatorData indicatorData = cell.Indicator;
                    if (indicatorData.IsEmpty)
                    {
                        cell.IsCustomModified = false;
                        continue;
                    }

                    // The template lookup is keyed by the cell's own indicator key and kind.
                    IndicatorData templateIndicatorData = getTemplateIndicatorData(templateStudyManager, cell.Indicator.IndicatorKey,
                        cell.Indicator.IsCondition);

                    bool isCustomModified = VirtualTableController.isCustomModified(templateIndicatorData, indicatorData);
                    cell.IsCustomModified = isCustomModified;
                }
            }
        }

        /// <summary>
        /// Looks the indicator up in the chart's template first. If it is not found there, the
        /// study, curve and indicator are looked up again in the general template, and the result
        /// carries whichever manager found it.
        /// </summary>
        private IndicatorData getTemplateIndicatorData(IStudyManager chartTemplateStudyManager, StudyIndicatorKey key, bool isCondition)
        {
            IStudy study = chartTemplateStudyManager.GetStudyByTag(key.StudyPositionInTree);
            IStudyCurve curve = study.Curves.GetCurveByTag(key.CurveTag);

            // A missing curve leaves both lookups null, which sends the search to the general
            // template.
            IStudyOutput output = curve == null || isCondition ? null : curve.StudyOutputs.Find(key.IndicatorName);
            ICondition condition = curve != null && isCondition ? curve.Conditions.Find(key.IndicatorName) : null;

            if (isIndicatorMissing(output, condition, isCondition))
            {
                chartTemplateStudyManager = _analyticsController.GetTemplateManager(null);
                study = chartTemplateStudyManager.GetStudyByTag(key.StudyPositionInTree);
                curve = study.Curves.GetCurveByTag(key.CurveTag);
                if (isCondition)
                {
                    condition = curve.Conditions.Find(key.IndicatorName);
                }
                else
                {
                    output = curve.StudyOutputs.Find(key.IndicatorName);
                }
            }
            return new IndicatorData(chartTemplateStudyManager, study, curve, condition, output);
        }

        private static bool isIndicatorMissing(IStudyOutput output, ICondition condition, bool isCondition)
        {
            // True when the requested kind was not found; the other kind's value is ignored.
            return (isCondition && condition == null) || (!isCondition && output == null);
        }

        private void updateRowsVisibility(IEnumerable<IVirtualTableRow> rows)
        {
            // in order not to update rows set while set is changes inside updateRowVisibility() 
            foreach (IVirtualTableRow row in new List<IVirtualTableRow>(rows))
            {
                updateRowVisibility(row);
            }
        }


        /// <summary>
        /// A row counts as visible if the template shows its indicator or any chart does. A row
        /// that has just become visible while its parent is hidden is removed rather than kept.
        /// Otherwise the flag is stored, a child of a hidden parent is forced hidden, and the
        /// children are processed recursively with the same rules.
        /// </summary>
        private void updateRowVisibility(IVirtualTableRow row)
        {
            bool isIndicatorVisible = row.Indicator.IsVisible || isIndicatorRowVisible(row.Indicator.IndicatorKey, row.Indicator.IsCondition);

            bool isDeletingAnotVisibleIndicatorRow = isIndicatorVisible && !row.IsIndicatorVisible;
            // A root row never counts as a member of a hidden node.
            bool isNotVisibleMemberOfEmptyNode = row.ParentRow != null && !row.ParentRow.IsVisible;
            if (isDeletingAnotVisibleIndicatorRow && isNotVisibleMemberOfEmptyNode)
            {
                removeRow(row);
                return;
            }

            row.IsIndicatorVisible = isIndicatorVisible;

            if (isNotVisibleMemberOfEmptyNode)
            {
                isIndicatorVisible = false;
            }

            setRowVisibleState(row, isIndicatorVisible);

            updateRowsVisibility(row.ChildRows);
        }

        private IEnumerable<IVirtualTableRow> getLostRows(IStudyManager templateStudyManager)
        {
            // Each row is matched against the template's outputs and conditions with
            // OutputDataEqualityComparer. A row is lost when nothing matches and Find returns an
            // empty value. Rows are visited from the last index down, so the list is in descending
            // row order.
            List<IVirtualTableRow> lostRows = new List<IVirtualTableRow>();

            OutputDataEqualityComparer comparer = new OutputDataEqualityComparer();
            List<IndicatorData> templateOutputData = getOutputsAndConditions(templateStudyManager);
            // Only go thru old rows i.e rows that exist in the treesupervisor but may or may not exist in the updated template
            // so we don't have to go thru all the new rows in the template.
            for (int i = _virtualTable.RowsCount - 1; i >= 0; i--)
            {
                IVirtualTableRow row = _virtualTable.GetRow(i);
                IndicatorData foundOutputInTemplate = templateOutputData.Find(data => comparer.Equals(row.Indicator, data));
                if (foundOutputInTemplate.IsEmpty)
                {
                    lostRows.Add(row);
                }
            }

            return lostRows;
        }

        /// <summary>
        /// First queues the child rows of other studies that hang only under lost rows, once each.
        /// Then each lost row is removed and dropped from the queue in case it was also queued as
        /// someone else's child.
        /// </summary>
        private void removeLostRows(IStudyManager templateStudyManager)
        {
            IEnumerable<IVirtualTableRow> lostRows = getLostRows(templateStudyManager);

            foreach (IVirtualTableRow row in lostRows)
            {
                IEnumerable<IVirtualTableRow> childRowsToRemove = selectChildRowsToRemove(row);
                foreach (IVirtualTableRow childRow in childRowsToRemove)
                {
                    if (!_pendingRowsToRemove.Contains(childRow))
                    {
                        _pendingRowsToRemove.Add(childRow);
                    }
                }
            }

            foreach (IVirtualTableRow row in lostRows)
            {
                removeRow(row);
                _pendingRowsToRemove.Remove(row);
            }
        }

        private void removeRow(IVirtualTableRow row)
        {
            // Cells are unbound before the row leaves the cache and the table, and row.Index is
            // read while the row still exists.
            for (int i = 0; i < _virtualTable.ColumnsCount; i++)
            {
                row[i].Indicator = IndicatorData.Empty;
            }

            _virtualTableCache.RemoveRow(row);
            _virtualTable.RemoveRow(row.Index);
        }

        /// <summary>
        /// We want to avoid removing rows from TreeSupervisor that only correspond to conditions, and is furthermore
        /// not an outputa and thus doesn't need to be removed.
        /// 
        /// This affects the case where user converts a root level indicator to a child-level one of an indicator of a different study.
        /// Then the root level one shouldn't be removed because the user didn't make any change to it, and we shouldn't lose
        /// somebody's work.
        /// </summary>
        private IEnumerable<IVirtualTableRow> selectChildRowsToRemove(IVirtualTableRow parentRow)
        {
            IList<IVirtualTableRow> list = new List<IVirtualTableRow>();

            // Collects the root rows of the lost row's study.
            IList<IVirtualTableRow> rowsOfStudy = VirtualTableUtils.GetAllRowsOfStudy(_virtualTable, parentRow.Indicator.StudyPositionInTree,
                    row => row is IVirtualTableRowUI && ((IVirtualTableRowUI)row).ParentRow == null);

            List<IVirtualTableRow> rowsToAnalyze = new List<IVirtualTableRow>();
            // A lost condition row only has its own children examined. A lost output row has the
            // children of every root row of its study examined.
            if (parentRow.Indicator.IsCondition)
            {
                rowsToAnalyze.Add(parentRow);
            }
            else
            {
                rowsToAnalyze.AddRange(rowsOfStudy);
            }
            // Recursion for child rows hierarchy
            IList<StudyPositionInTree> visitedStudies = new List<StudyPositionInTree>();
            foreach (IVirtualTableRow rowToAnalyze in rowsToAnalyze)
            {
                foreach (IVirtualTableRow row in ((IVirtualTableRowUI)rowToAnalyze).ChildRows)
                {
                    if (row.Indicator.IsCondition)
                    {
                        continue;
                    }
                    // Each child study is judged once, and only output rows decide which study is
                    // judged.
                    if (visitedStudies.Contains(row.Indicator.StudyPositionInTree))
                    {
                        continue;
                    }
                    IList<IVirtualTableRow> rowsInStudySubTree = VirtualTableUtils.GetAllRowsOfStudy(_virtualTable, row.Indicator.StudyPositionInTree);
                    // A child study is queued only if every one of its rows hangs under a root row
                    // of the lost study. For example, if one of its rows is at root level or under
                    // another study, the whole child study stays.
                    bool canBelongToRemovableStudy = true;
                    foreach (IVirtualTableRowUI parentRowOfStudy in rowsInStudySubTree)
                    {
                        if (rowsOfStudy.Contains(parentRowOfStudy.ParentRow as IVirtualTableRow))
                        {
                            continue;
                        }
                        else
                        {
                            canBelongToRemovableStudy = false;
                            break;
                        }
                    }
                    if (canBelongToRemovableStudy)
                    {
                        visitedStudies.Add(row.Indicator.StudyPositionInTree);
                        list.Add(row);
                    }
                }
            }

            return list;
        }

        private void removeLostColumns()
        {
            IList<ChartId> chartIds = _analyticsController.GetChartIds();

            // Iterating backwards means removing column i leaves the columns still to be visited
            // at the same positions. Cells are unbound before their column goes.
            for (int i = _virtualTable.ColumnsCount - 1; i >= 0; i--)
            {
                IVirtualTableColumn column = _virtualTable.GetColumn(i);

                // If that column doesn't believe it's for our ChartId, remove it
                if (!chartIds.Contains(column.ChartId))
                {
                    for (int rowIndex = 0; rowIndex < _virtualTable.RowsCount; rowIndex++)
                    {
                        column[rowIndex].Indicator = IndicatorData.Empty;
                    }
                    _virtualTable.RemoveColumn(i);
                }
            }
        }

        private void updateCellsSubscription()
        {
            // Binds every column's cells to the indicators of that column's chart and symbol.
            for (int i = 0; i < _virtualTable.ColumnsCount; i++)
            {
                IVirtualTableColumn column = _virtualTable.GetColumn(i);
                updateCellsSubscriptionForColumn(column);
            }
        }

        private void updateCellsSubscriptionForColumn(IVirtualTableColumn column)
        {
            ChartId chartId = column.ChartId;
            IStudyManager studyManager = _analyticsController.GetStudyManager(chartId, _symbolSupervisorAdapter.SymbolId);
            foreach (IStudy study in studyManager.Studies)
            {
                updateCellsSubscriptionForStudy(column, studyManager, study);
            }
        }

        /// <summary>
        /// For non-root studies, each output is bound to its row where the cache has one. Cells of
        /// this study and curve whose output is gone from the curve, or whose root-study condition
        /// is gone, are then unbound. Finally each condition is bound to its row.
        /// </summary>
        private void updateCellsSubscriptionForStudy(IVirtualTableColumn column, IStudyManager studyManager, IStudy study)
        {
            if (study.IsHidden)
            {
                return;
            }

            foreach (IStudyCurve curve in study.Curves)
            {

                if(!study.IsRootStudy)
                {
                    foreach (IStudyOutput output in curve.StudyOutputs)
                    {
                        IndicatorData indicatorData = new IndicatorData(studyManager, study,
                            curve, null, output);

                        IVirtualTableRow updatedRow = _virtualTableCache.GetRowByOutput(indicatorData);

                        updataCellSubscription(column, indicatorData, updatedRow);
                    }
                }

                IMarketIndicators<ICondition> conditions = curve.Conditions;

                // Scans the whole column for cells that belong to this curve and study. Study tags
                // are compared by reference, curve tags with !=.
                foreach (IVirtualTableCell cell in column)
                {
                    IndicatorData indicatorData = cell.Indicator;
                    if (indicatorData.IsEmpty)
                    {
                        continue;
                    }
                    if (indicatorData.Curve.Tag != curve.Tag)
                    {
                        continue;
                    }
                    if (!object.ReferenceEquals(indicatorData.Study.Tag, study.Tag))
                    {
                        continue;
                    }

                    bool isIndicatorRemoved = !indicatorData.IsCondition && !curve.StudyOutputs.Contains(indicatorData.Output);
                    bool isConditionRemoved = indicatorData.IsCondition && indicatorData.Study.IsRootStudy && !conditions.Contains(indicatorData.Condition);
                    if (isIndicatorRemoved || isConditionRemoved)
                    {
                        cell.Indicator = IndicatorData.Empty;
                    }
                }

                foreach (ICondition condition in conditions)
                {
                    IndicatorData indicatorData = new IndicatorData(studyManager, study,
                        curve, condition, null);

                    IVirtualTableRow updatedRow = _virtualTableCache.GetRowByCondition(indicatorData);

                    updataCellSubscription(column, indicatorData, updatedRow);
                }
            }
        }

        private void updateRowSubscription(IVirtualTableRow row)
        {
            // Binds one row across all columns to the matching indicator in each chart. A
            // root-study condition is skipped on charts that do not support conditions, leaving
            // that cell as it was. An indicator missing from a chart binds Empty.
            for (int i = 0; i < _virtualTable.ColumnsCount; i++)
            {
                IVirtualTableColumn column = _virtualTable.GetColumn(i);
                ChartId chartId = column.ChartId;
                IStudyManager studyManager = _analyticsController.GetStudyManager(chartId, _symbolSupervisorAdapter.SymbolId);
                IStudy study = studyManager.GetStudyByTag(row.Indicator.StudyPositionInTree);
                IStudyCurve curve = study.Curves.GetCurveByTag(row.Indicator.Curve.Tag);

                ICondition condition = null;
                IStudyOutput output = null;
                if (row.Indicator.IsCondition)
                {
                    if (study.IsRootStudy && !_analyticsController.GetChartSpecification(chartId).AreConditionsSupported)
                    {
                        continue;
                    }
                    condition = curve.Conditions.Find(row.Indicator.IndicatorName);
                }
                else
                {
                    output = curve.StudyOutputs.Find(row.Indicator.IndicatorName);
                }

                IndicatorData cellIndicatorData = isIndicatorMissing(output, condition, row.Indicator.IsCondition)
                    ? IndicatorData.Empty
                    : new IndicatorData(studyManager, study, curve, condition, output);

                updataCellSubscription(column, cellIndicatorData, row);
            }
        }

        private static void updataCellSubscription(IVirtualTableColumn column, IndicatorData cellIndicatorData, IVirtualTableRow row)
        {
            // Indicators without a row in the table are ignored.
            if (row == null)
            {
                return;
            }

            row[column.Index].Indicator = cellIndicatorData;
        }

        /// <summary>
        ///     Checks to see if there are any ChartIds in our analyticsController for which 
        ///       we haven't yet created columns in the treesupervisor.  If there are, 
        ///       create the column supervisors.
        /// </summary>
        /// <returns> true if any new columns are added.  Else returns false.</returns>
        private bool addNewColumns()
        {
            bool isAnyColumnAdded = false;
            foreach (var chartId in _analyticsController.GetChartIds())
            {
                // A column is created for each chart id that has none yet. The result lets a plain
                // refresh reveal the last column afterwards.
                if (_virtualTable.FindColumnById(chartId) == null)
                {
                    IChartSpecification specification = _analyticsController.GetChartSpecification(chartId);
                    _virtualTable.AddColumn(specification, chartId);
                    isAnyColumnAdded = true;
                }
            }
            return isAnyColumnAdded;
        }
    }
}
