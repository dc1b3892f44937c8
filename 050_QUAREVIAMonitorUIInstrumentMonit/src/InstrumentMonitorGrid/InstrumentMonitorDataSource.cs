/*
 * Mirrors a virtual table model into a DevExpress tree list grid, kept live by events. The
 * constructor clears the grid and builds it in order: first a fixed row-headers column, then one
 * data column per virtual column, then one node per row, with child rows nested under parent
 * nodes. Two dictionaries pair virtual rows with grid nodes and virtual columns with grid columns,
 * and nearly every handler goes through them. Virtual table events add, move or remove nodes and
 * columns, invalidate changed cells, or sync expand, visibility, header color and thermometer
 * state. Grid style events restyle fonts, header colors and minimum widths. Dispose unsubscribes
 * and then empties the grid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using QUAREVIA.Framework.UI.Controls.Table.TreeList;
using QUAREVIA.Framework.UI.Controls.Thermometer;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.UI.Domain;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.InstrumentMonitorGrid
{
    /// <summary>
    /// Owns the row and column maps and the grid's unbound content while alive; Dispose must be
    /// called to detach its event handlers from the virtual table and the grid style.
    /// </summary>
    internal sealed class InstrumentMonitorDataSource : IDisposable
    {
        #region Constants

        /// <summary>
        /// Far alignment is applied to every data column's cells; the row-headers column overrides
        /// it with Near.
        /// </summary>
        public const HorzAlignment DEFAULT_DATA_CELL_ALIGNMENT = HorzAlignment.Far;

        #endregion

        #region Private Fields

        /// <summary>
        /// Source model; its events drive every grid change after construction.
        /// </summary>
        private readonly IVirtualTableUI _virtualTable;

        private readonly InstrumentMonitorGrid _instrumentMonitorGrid;

        /// <summary>
        /// Set once by addColumn(null) during initialize; it is not in _vColumnToGridColumnMap, so
        /// lookups by virtual column never find it.
        /// </summary>
        private TreeListColumn _rowHeadersColumn;

        /// <summary>
        /// Reused instance whose fields are overwritten on each quote update and then passed to the
        /// grid.
        /// </summary>
        private ThermometerQuote _thermometerQuote;

        /// <summary>
        /// Lookup from row to node is a hash lookup, but node to row is a linear scan in
        /// getKeyByValue; each row maps to exactly one node because appendNodeWithChildren skips
        /// rows already present.
        /// </summary>
        private readonly Dictionary<IVirtualTableRowUI, TreeListNode> _vRowToGridNodeMap = new Dictionary<IVirtualTableRowUI, TreeListNode>();
        private readonly Dictionary<IVirtualTableColumnUI, TreeListColumn> _vColumnToGridColumnMap = new Dictionary<IVirtualTableColumnUI, TreeListColumn>();

        #endregion

        #region Constructor

        /// <summary>
        /// Both arguments are checked for null before use. initialize runs before the
        /// subscriptions, so the grid is fully built before any virtual table event can reach a
        /// handler.
        /// </summary>
        public InstrumentMonitorDataSource(IVirtualTableUI virtualTable, InstrumentMonitorGrid instrumentMonitorGrid)
        {
            _virtualTable = virtualTable.EnsureArgumentNotNull<IVirtualTableUI>("virtualTable");
            _instrumentMonitorGrid = instrumentMonitorGrid.EnsureArgumentNotNull<InstrumentMonitorGrid>("instrumentMonitorGrid");

            initialize();

            subscribeToVirtualTable();
            subscribeToGrid();
        }

        #endregion

        #region Public Properties

        public IVirtualTableUI VirtualTable
        {
            [DebuggerStepThrough]
            get { return _virtualTable; }
        }

        public TreeListColumn RowHeadersColumn
        {
            [DebuggerStepThrough]
            get { return _rowHeadersColumn; }
        }

        public ThermometerQuote ThermometerQuote
        {
            [DebuggerStepThrough]
            get { return _thermometerQuote; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Linear scan by reference; returns null when the node is not mapped, for example a node
        /// belonging to no known row.
        /// </summary>
        public IVirtualTableRowUI GetRow(TreeListNode gridNode)
        {
            return getKeyByValue(_vRowToGridNodeMap, gridNode);
        }

        /// <summary>
        /// Uses the indexer, so an unmapped row throws KeyNotFoundException instead of returning
        /// null, unlike the node-based overload.
        /// </summary>
        public TreeListNode GetRow(IVirtualTableRowUI vRow)
        {
            return _vRowToGridNodeMap[vRow];
        }

        /// <summary>
        /// Returns null for the row-headers column, since that column is never added to the map.
        /// </summary>
        public IVirtualTableColumnUI GetColumn(TreeListColumn gridColumn)
        {
            return getKeyByValue(_vColumnToGridColumnMap, gridColumn);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unmapped virtual column.
        /// </summary>
        public TreeListColumn GetColumn(IVirtualTableColumnUI vColumn)
        {
            return _vColumnToGridColumnMap[vColumn];
        }

        /// <summary>
        /// Reapplies tag and caption fields to every mapped data column; the row-headers column is
        /// left unchanged.
        /// </summary>
        public void UpdateColumnsMetadata()
        {
            foreach (KeyValuePair<IVirtualTableColumnUI, TreeListColumn> entry in _vColumnToGridColumnMap)
            {
                IVirtualTableColumnUI vColumn = entry.Key;
                updateColumnMetadata(entry.Value, vColumn);
            }
        }

        /// <summary>
        /// Only the row-headers column has a style-dependent minimum width; data columns keep the
        /// fixed minimum from initializeColumn.
        /// </summary>
        public void UpdateColumnsMinWidth()
        {
            initializeRowHeaderMinWidth(_rowHeadersColumn);
        }
            #endregion

        #region Private Methods

        #region Disposing

        /// <summary>
        /// Unsubscribes before clearing, so no virtual table or style handler runs against a grid
        /// whose nodes and columns are being removed.
        /// </summary>
        public void Dispose()
        {
            unsubscribeFromVirtualTable();
            unsubscribeFromGrid();

            clearGrid();
        }

        /// <summary>
        /// Wrapping both clears in one unbound-load batch lets the grid apply the removal of all
        /// nodes and columns together.
        /// </summary>
        private void clearGrid()
        {
            _instrumentMonitorGrid.BeginUnboundLoad();

            _instrumentMonitorGrid.Nodes.Clear();
            // ReSharper disable UseIndexedProperty
            _instrumentMonitorGrid.Columns.Clear();
            // ReSharper restore UseIndexedProperty

            _instrumentMonitorGrid.EndUnboundLoad();
        }

        #endregion

        #region Subscription

        /// <summary>
        /// Every handler attached here must be detached in unsubscribeFromVirtualTable; the two
        /// lists must stay in step or Dispose leaves this object reachable from the table's events.
        /// </summary>
        private void subscribeToVirtualTable()
        {
            _virtualTable.CellsChanged += virtualTable_CellsChanged;

            _virtualTable.ColumnAdded += virtualTable_ColumnAdded;
            _virtualTable.ColumnRemoved += virtualTable_ColumnRemoved;

            _virtualTable.ColumnsMetadataChanged += virtualTable_ColumnsMetadataChanged;
            _virtualTable.RowsMetadataChanged += virtualTable_RowsMetadataChanged;

            _virtualTable.RowAdded += virtualTable_RowAdded;
            _virtualTable.RowRemoved += virtualTable_RowRemoved;
            _virtualTable.RowCollapsedStateChanged += virtualTable_RowCollapsedStateChanged;
            _virtualTable.RowVisibleStateChanged += virtualTable_RowVisibleStateChanged;

            _virtualTable.MakingColumnVisible += virtualTable_MakingColumnVisible;

            _virtualTable.ThermometerQuoteChanged += virtualTable_ThermometerQuoteChanged;

            _virtualTable.RowMoved += virtualTable_RowMoved;

            _virtualTable.StructureUpdateStarted += virtualTable_StructureUpdateStarted;
            _virtualTable.StructureUpdateFinished += virtualTable_StructureUpdateFinished;
            _virtualTable.SymbolSpecificationChanged += virtualTable_SymbolSpecificationChanged;
            _virtualTable.HeaderColorChanged += virtualTable_HeaderColorChanged;
        }

        private void unsubscribeFromVirtualTable()
        {
            _virtualTable.CellsChanged -= virtualTable_CellsChanged;

            _virtualTable.ColumnAdded -= virtualTable_ColumnAdded;
            _virtualTable.ColumnRemoved -= virtualTable_ColumnRemoved;

            _virtualTable.ColumnsMetadataChanged -= virtualTable_ColumnsMetadataChanged;
            _virtualTable.RowsMetadataChanged -= virtualTable_RowsMetadataChanged;

            _virtualTable.RowAdded -= virtualTable_RowAdded;
            _virtualTable.RowRemoved -= virtualTable_RowRemoved;
            _virtualTable.RowCollapsedStateChanged -= virtualTable_RowCollapsedStateChanged;
            _virtualTable.RowVisibleStateChanged -= virtualTable_RowVisibleStateChanged;

            _virtualTable.MakingColumnVisible -= virtualTable_MakingColumnVisible;

            _virtualTable.ThermometerQuoteChanged -= virtualTable_ThermometerQuoteChanged;

            _virtualTable.RowMoved -= virtualTable_RowMoved;

            _virtualTable.StructureUpdateStarted -= virtualTable_StructureUpdateStarted;
            _virtualTable.StructureUpdateFinished -= virtualTable_StructureUpdateFinished;
            _virtualTable.SymbolSpecificationChanged -= virtualTable_SymbolSpecificationChanged;
            _virtualTable.HeaderColorChanged -= virtualTable_HeaderColorChanged;
        }

        /// <summary>
        /// Listens to both the overall style and its price font sizing sub-style, which reach
        /// separate handlers.
        /// </summary>
        private void subscribeToGrid()
        {
            _instrumentMonitorGrid.Style.Changed += onStyleChanged;
            _instrumentMonitorGrid.Style.PriceFontSizingStyle.Changed += onPriceFontSizingStyleChanged;
        }

        private void unsubscribeFromGrid()
        {
            _instrumentMonitorGrid.Style.Changed -= onStyleChanged;
            _instrumentMonitorGrid.Style.PriceFontSizingStyle.Changed -= onPriceFontSizingStyleChanged;
        }
        
        #endregion

        #region Initialization

        /// <summary>
        /// Shared setup for both column kinds; the columns are read-only, cannot be sorted, and
        /// cannot be dragged into the customization form.
        /// </summary>
        private static void initializeColumn(TreeListColumn column)
        {
            column.Visible = true;

            column.OptionsColumn.AllowEdit = false;
            column.OptionsColumn.AllowSort = false;
            column.OptionsColumn.AllowMoveToCustomizationForm = false;

            // The row-headers column later replaces this minimum with the thermometer width.
            column.MinWidth = 15; // Min distance between columns and header edge, do not change
        }

        /// <summary>
        /// Near alignment with ellipsis trimming suits text labels; the column is pinned to the
        /// left, cannot take focus and cannot be moved, so it stays the first column.
        /// </summary>
        private void initializeRowHeadersColumn(TreeListColumn column)
        {
            initializeColumn(column);

            column.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            column.AppearanceCell.TextOptions.Trimming = Trimming.EllipsisCharacter;
            column.OptionsColumn.AllowFocus = false;
            column.Fixed = DevExpress.XtraTreeList.Columns.FixedStyle.Left;
            column.Width = 150;

            column.OptionsColumn.AllowMove = false;

            column.Caption = string.Empty;
            column.FieldName = "RowHeaders";
            column.CustomizationCaption = "RowHeaders";

            // Runs after initializeColumn so the thermometer-based minimum width wins over the
            // fixed 15.
            initializeRowHeaderMinWidth(column);
        }

        /// <summary>
        /// Width comes from the grid's thermometer measurement; it is recomputed on style changes
        /// through UpdateColumnsMinWidth.
        /// </summary>
        private void initializeRowHeaderMinWidth(TreeListColumn column)
        {
            Size thermometerSize = _instrumentMonitorGrid.CalcThermometerSize(true);

            column.MinWidth = thermometerSize.Width;
        }

        /// <summary>
        /// The cell font starts from the price font sizing style; onPriceFontSizingStyleChanged
        /// later replaces it with a per-column font derived from the column context.
        /// </summary>
        private void initializeDataColumn(TreeListColumn column, IVirtualTableColumnUI vColumn)
        {
            initializeColumn(column);

            column.AppearanceCell.TextOptions.HAlignment = DEFAULT_DATA_CELL_ALIGNMENT;
            column.AppearanceCell.Font = _instrumentMonitorGrid.Style.PriceFontSizingStyle.Font;

            updateColumnMetadata(column, vColumn);
        }

        /// <summary>
        /// Tag keeps a back-reference to the virtual column; caption, field name and customization
        /// caption all take the short caption.
        /// </summary>
        private static void updateColumnMetadata(TreeListColumn column, IVirtualTableColumnUI vColumn)
        {
            column.Tag = vColumn;
            column.Caption = vColumn.ShortCaption;
            column.FieldName = vColumn.ShortCaption;
            column.CustomizationCaption = vColumn.ShortCaption;
        }

        /// <summary>
        /// A null vColumn creates the row-headers column instead of a data column, and it is stored
        /// in _rowHeadersColumn rather than the map.
        /// </summary>
        private void addColumn(IVirtualTableColumnUI vColumn)
        {
            _instrumentMonitorGrid.BeginUnboundLoad();
            TreeListColumn gridColumn = _instrumentMonitorGrid.Columns.Add();

            if (vColumn == null)
            {
                initializeRowHeadersColumn(gridColumn);
                _rowHeadersColumn = gridColumn;
            }
            else
            {
                initializeDataColumn(gridColumn, vColumn);
                _vColumnToGridColumnMap.Add(vColumn, gridColumn);
            }

            // Places the new column last among visible columns; with three columns already present
            // it gets VisibleIndex 3.
            gridColumn.VisibleIndex = _instrumentMonitorGrid.Columns.Count - 1;

            updateColumnName(gridColumn);

            // Rows already in the grid get a value in the new column straight from the table; for
            // the row-headers column GetCell receives null as the column.
            foreach (KeyValuePair<IVirtualTableRowUI, TreeListNode> entry in _vRowToGridNodeMap)
            {
                IVirtualTableRowUI vRow = entry.Key;
                entry.Value.SetValue(gridColumn, _virtualTable.GetCell(vColumn, vRow));
            }
            _instrumentMonitorGrid.EndUnboundLoad();
        }

        /// <summary>
        /// The name is derived from the column's absolute index, so names go stale when an earlier
        /// column is removed and must be regenerated.
        /// </summary>
        private static void updateColumnName(TreeListColumn column)
        {
            column.Name = string.Format("_instrumentMonitorColumn{0}", column.AbsoluteIndex);
        }

        /// <summary>
        /// Called after a column removal; if column 2 of 0..3 is removed, the former column 3 now
        /// has absolute index 2 and is renamed _instrumentMonitorColumn2.
        /// </summary>
        private void updateColumnNames()
        {
            // ReSharper disable ForCanBeConvertedToForeach
            for (int i = 0; i < _instrumentMonitorGrid.Columns.Count; ++i)
            // ReSharper restore ForCanBeConvertedToForeach
            {
                updateColumnName(_instrumentMonitorGrid.Columns[i]);
            }
        }

        private void addColumns(IEnumerable<IVirtualTableColumnUI> vColumns)
        {
            foreach (IVirtualTableColumnUI vColumn in vColumns)
            {
                addColumn(vColumn);
            }
        }

        /// <summary>
        /// Order matters: the row-headers column must be added first so it takes absolute index 0,
        /// which createNodeData and onPriceFontSizingStyleChanged depend on, and columns must exist
        /// before nodes are appended with their values.
        /// </summary>
        private void initialize()
        {
            _instrumentMonitorGrid.BeginUnboundLoad();

            clearGrid();

            addColumn(null);
            addColumns(_virtualTable.Columns);
            addNodes(_virtualTable.FlatRowsList);

            _instrumentMonitorGrid.EndUnboundLoad();

            // Header color and thermometer are synced after the load batch ends, once the grid is
            // populated.
            updateHeaderColor();
            onUpdateThermometerQuote();
        }

        /// <summary>
        /// Builds the value array for AppendNode: slot 0 holds the row itself for the row-headers
        /// column and slots 1 onward hold the cells in order. A row with 3 cells yields [row,
        /// cell1, cell2, cell3].
        /// </summary>
        private static object[] createNodeData(IVirtualTableRowUI vRow)
        {
            var nodeData = new object[vRow.CellsCount + 1];

            nodeData[0] = vRow;

            int i = 0;

            foreach (IVirtualTableCellUI cell in vRow.Cells)
            {
                nodeData[++i] = cell;
            }

            return nodeData;
        }

        private static bool hasChildren(IVirtualTableRowUI vRow)
        {
            return vRow.ChildRowsCount > 0;
        }

        /// <summary>
        /// Index -1 means append at the end of the parent's children; any other value positions the
        /// node at that index. Rows already mapped are skipped, so a row added twice, or reached
        /// both directly and through its parent, gets only one node.
        /// </summary>
        private void appendNodeWithChildren(IVirtualTableRowUI vRow, int index)
        {
            if (_vRowToGridNodeMap.ContainsKey(vRow))
            {
                return;
            }

            IVirtualTableRowUI parentRow = vRow.ParentRow;
            TreeListNode parentNode = null;

            // If the parent row has no node, the error is logged and parentNode stays null, so the
            // row is appended at the top level.
            if (parentRow != null && !_vRowToGridNodeMap.TryGetValue(parentRow, out parentNode))
            {
                Log.Error("[InstrumentMonitorDataSource] No node found for provided row.");
            }

            _instrumentMonitorGrid.BeginUnboundLoad();
            TreeListNode gridNode = _instrumentMonitorGrid.AppendNode(createNodeData(vRow), parentNode);
            // Visibility comes from the row's own flag when the node is created; later changes
            // arrive through RowVisibleStateChanged.
            gridNode.Visible = vRow.IsVisible;

            if (index != -1)
            {
                _instrumentMonitorGrid.SetNodeIndex(gridNode, index);
            }

            // The row is mapped before its children are appended, so each child's parent lookup
            // finds this node.
            _vRowToGridNodeMap.Add(vRow, gridNode);
            gridNode.HasChildren = hasChildren(vRow);

            if (gridNode.HasChildren)
            {
                foreach (IVirtualTableRowUI child in vRow.ChildRows)
                {
                    appendNodeWithChildren(child, -1);
                }
            }

            // The check is true when the states disagree: a collapsed parent row (IsCollapsed
            // true) with an expanded node (Expanded true) gets Expanded set to false. It runs
            // after the child is appended, once the parent node has children to expand.
            if (parentRow != null && parentNode != null && parentRow.IsCollapsed == parentNode.Expanded)
            {
                parentNode.Expanded = !vRow.ParentRow.IsCollapsed;
            }

            _instrumentMonitorGrid.EndUnboundLoad();
        }

        private void addNodes(IEnumerable<IVirtualTableRowUI> rows)
        {
            foreach (IVirtualTableRowUI vRow in rows)
            {
                appendNodeWithChildren(vRow, -1);
            }
        }

        /// <summary>
        /// Removes the map entry first and then the grid object inside an unbound-load batch; an
        /// object not in the map is ignored.
        /// </summary>
        private void removeGridObject<TVirtualTableObject, TGridObject>(IDictionary<TVirtualTableObject, TGridObject> vObjectToGridObjectMap,
            TVirtualTableObject vObjectToRemove, System.Action<TGridObject> removeGridObjectAction)
        {
            TGridObject gridObject;
            if (vObjectToGridObjectMap.TryGetValue(vObjectToRemove, out gridObject))
            {
                vObjectToGridObjectMap.Remove(vObjectToRemove);
                _instrumentMonitorGrid.BeginUnboundLoad();
                removeGridObjectAction(gridObject);
                _instrumentMonitorGrid.EndUnboundLoad();
            }
        }

        /// <summary>
        /// Compares by reference through the object casts, so only the exact same grid instance
        /// matches; returns the default key (null for these types) when none is found.
        /// </summary>
        private static TKey getKeyByValue<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> keyToValueMap, TValue valueToFind)
        {
            foreach (var keyValuePair in keyToValueMap)
            {
                if ((object)keyValuePair.Value == (object)valueToFind)
                {
                    return keyValuePair.Key;
                }
            }

            return default(TKey);
        }

        /// <summary>
        /// Iterates from the last child to the first because each MoveNode removes a child from
        /// node.Nodes, shifting the positions of later entries. Children move to the node's own
        /// parent, or to the top level when it has none.
        /// </summary>
        private void moveChildNodesToParent(TreeListNode node)
        {
            if (node.HasChildren)
            {
                for (int i = node.Nodes.Count - 1; i >= 0; --i)
                {
                    _instrumentMonitorGrid.MoveNode(node.Nodes[i], node.ParentNode);
                }
            }
        }

        /// <summary>
        /// Headers are highlighted only when the symbol specification has a non-empty proposed
        /// symbol and the resulting status colors are not empty; in every other case highlighting
        /// is turned off. A non-empty HeaderColor on the table replaces the back color from the
        /// style.
        /// </summary>
        private void updateHeaderColor()
        {
            MonitorGridStyle style = _instrumentMonitorGrid.Style;
            TreeListTableStyle tableStyle = _instrumentMonitorGrid.TableStyle;

            if (style == null)
            {
                return;
            }

            var symbolSpecification = _virtualTable.SymbolSpecification;

            var isProposed = !string.IsNullOrEmpty(symbolSpecification.ProposedSymbol);
            var enableHighLight = false;

            if (isProposed)
            {
                var colors = style.GetSymbolStatusColors(symbolSpecification);

                if (_virtualTable.HeaderColor != Color.Empty)
                {
                    colors.BackColor = _virtualTable.HeaderColor;
                }

                enableHighLight = !colors.IsEmpty;

                if (enableHighLight)
                {
                    tableStyle.HighlightHeaderBackColor = colors.BackColor;
                    // The text color is passed through the style's high-contrast correction
                    // against the chosen back color.
                    tableStyle.HighlightHeaderTextColor = style.CorrectTextColorToHighContrastOption(colors.ForeColor, colors.BackColor);
                }
            }

            // The highlight flag is changed inside a BeginUpdate block that is closed with
            // CancelUpdate instead of EndUpdate.
            _instrumentMonitorGrid.BeginUpdate();
            _instrumentMonitorGrid.TableStyle.ToHighlightHeaders = enableHighLight;
            _instrumentMonitorGrid.CancelUpdate();
        }

        #endregion

        #region Virtual table event handling

        private void virtualTable_SymbolSpecificationChanged(object sender, System.EventArgs e)
        {
            updateHeaderColor();
        }

        private void virtualTable_HeaderColorChanged(object sender, System.EventArgs e)
        {
            updateHeaderColor();
        }

        /// <summary>
        /// This and StructureUpdateFinished bracket a batch of structural events in one unbound
        /// load; the table must raise them in pairs or the grid's load count stays unbalanced.
        /// </summary>
        private void virtualTable_StructureUpdateStarted(object sender, System.EventArgs e)
        {
            _instrumentMonitorGrid.BeginUnboundLoad();
        }

        private void virtualTable_StructureUpdateFinished(object sender, System.EventArgs e)
        {
            _instrumentMonitorGrid.EndUnboundLoad();
        }

        /// <summary>
        /// GetRow throws if the row has no node; the node's expand state is set to the inverse of
        /// the row's collapsed flag.
        /// </summary>
        private void virtualTable_RowCollapsedStateChanged(object sender, QUAREVIA.Framework.Domain.DataContract.Observers.DataEventArgs<IVirtualTableRowUI> e)
        {
            TreeListNode node = GetRow(e.Data);
            node.Expanded = !e.Data.IsCollapsed;
        }

        private void virtualTable_RowVisibleStateChanged(object sender, QUAREVIA.Framework.Domain.DataContract.Observers.DataEventArgs<IVirtualTableRowUI> e)
        {
            TreeListNode node = GetRow(e.Data);
            node.Visible = e.Data.IsVisible;
        }

        /// <summary>
        /// Columns not in the map, such as those removed already, are ignored.
        /// </summary>
        private void virtualTable_MakingColumnVisible(object sender, QUAREVIA.Framework.Domain.DataContract.Observers.DataEventArgs<IVirtualTableColumnUI> e)
        {
            TreeListColumn gridColumn;
            if (_vColumnToGridColumnMap.TryGetValue(e.Data, out gridColumn))
            {
                _instrumentMonitorGrid.MakeColumnVisible(gridColumn);
            }
        }

        /// <summary>
        /// Child nodes are first promoted to the removed node's parent so DeleteNode removes only
        /// this node; the promoted children keep their own map entries.
        /// </summary>
        private void virtualTable_RowRemoved(object sender, QUAREVIA.Framework.Domain.DataContract.Observers.DataEventArgs<IVirtualTableRowUI> e)
        {
            System.Action<TreeListNode> removeAction = node =>
                {
                    moveChildNodesToParent(node);
                    _instrumentMonitorGrid.DeleteNode(node);
                };

            removeGridObject(_vRowToGridNodeMap, e.Data, removeAction);
        }

        /// <summary>
        /// The event carries the row and its target index among its siblings.
        /// </summary>
        private void virtualTable_RowAdded(object sender, QUAREVIA.Framework.Domain.DataContract.Observers.DataEventArgs<KeyValuePair<IVirtualTableRowUI, int>> e)
        {
            appendNodeWithChildren(e.Data.Key, e.Data.Value);
        }

        private void virtualTable_RowMoved(object sender, QUAREVIA.Framework.Domain.DataContract.Observers.DataEventArgs<KeyValuePair<IVirtualTableRowUI, int>> e)
        {
            _instrumentMonitorGrid.BeginUnboundLoad();

            // The indexer throws if the moved row or its parent row has no node.
            TreeListNode node = _vRowToGridNodeMap[e.Data.Key];
            TreeListNode parentNode = null;
            IVirtualTableRowUI vParentNode = e.Data.Key.ParentRow;

            if (vParentNode != null)
            {
                parentNode = _vRowToGridNodeMap[vParentNode];
            }

            // Reparents only when the parent differs; afterwards the old parent's HasChildren is
            // recomputed from its row's ChildRowsCount, so a parent left without children loses
            // its expand button.
            if (node.ParentNode != parentNode)
            {
                TreeListNode prevParentNode = node.ParentNode;
                _instrumentMonitorGrid.MoveNode(node, parentNode);

                if (prevParentNode != null)
                {
                    prevParentNode.HasChildren = hasChildren(GetRow(prevParentNode));
                }
            }

            // The sibling position is applied in every case, including moves within the same
            // parent.
            _instrumentMonitorGrid.SetNodeIndex(node, e.Data.Value);

            _instrumentMonitorGrid.EndUnboundLoad();
        }

        /// <summary>
        /// Disposing the grid column removes it from the grid; names are then regenerated because
        /// absolute indices of later columns have shifted.
        /// </summary>
        private void virtualTable_ColumnRemoved(object sender, QUAREVIA.Framework.Domain.DataContract.Observers.DataEventArgs<IVirtualTableColumnUI> e)
        {
            System.Action<TreeListColumn> removeAction = delegate(TreeListColumn column)
                {
                    column.Dispose();
                };

            removeGridObject(_vColumnToGridColumnMap, e.Data, removeAction);

            updateColumnNames();
        }

        private void virtualTable_ColumnAdded(object sender, QUAREVIA.Framework.Domain.DataContract.Observers.DataEventArgs<IVirtualTableColumnUI> e)
        {
            addColumn(e.Data);
        }

        private void virtualTable_ColumnsMetadataChanged(object sender, System.EventArgs e)
        {
            UpdateColumnsMetadata();
        }

        /// <summary>
        /// Only row-header cells are repainted, since row metadata is shown there.
        /// </summary>
        private void virtualTable_RowsMetadataChanged(object sender, System.EventArgs e)
        {
            foreach (TreeListNode node in _vRowToGridNodeMap.Values)
            {
                _instrumentMonitorGrid.InvalidateCell(node, _rowHeadersColumn);
            }
        }

        /// <summary>
        /// Visits every cell of every mapped row but repaints only cells marked dirty whose column
        /// is mapped; with 50 rows of 10 cells that is 500 checks for each event.
        /// </summary>
        private void virtualTable_CellsChanged(object sender, System.EventArgs e)
        {
            foreach (KeyValuePair<IVirtualTableRowUI, TreeListNode> entry in _vRowToGridNodeMap)
            {
                IVirtualTableRowUI vRow = entry.Key;
                // ReSharper disable LoopCanBeConvertedToQuery
                foreach (IVirtualTableCellUI vCell in vRow.Cells)
                {
                    TreeListColumn gridColumn;

                    if (vCell.IsDirty && _vColumnToGridColumnMap.TryGetValue(vCell.Column, out gridColumn))
                    {
                        TreeListNode node = entry.Value;
                        _instrumentMonitorGrid.InvalidateCell(node, gridColumn);
                    }
                }
                // ReSharper restore LoopCanBeConvertedToQuery
            }
        }

        private void virtualTable_ThermometerQuoteChanged(object sender, System.EventArgs e)
        {
            onUpdateThermometerQuote();
        }

        /// <summary>
        /// Copies each field of the service quote onto the reused UI quote and then hands it to the
        /// grid to redraw the thermometer.
        /// </summary>
        private void onUpdateThermometerQuote()
        {
            QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer.ThermometerQuote thermometerQuote = _virtualTable.ThermometerQuote;

            _thermometerQuote.Current = thermometerQuote.Current;
            _thermometerQuote.High = thermometerQuote.High;
            _thermometerQuote.Low = thermometerQuote.Low;
            _thermometerQuote.Open = thermometerQuote.Open;
            _thermometerQuote.NetChange = thermometerQuote.NetChange;
            _thermometerQuote.FormattedCurrent = thermometerQuote.FormattedCurrent;
            _thermometerQuote.FormattedNetChange = thermometerQuote.FormattedNetChange;
            _thermometerQuote.IsFastMarket = thermometerQuote.IsFastMarket;
            _thermometerQuote.TickRange = getTickRangeUI(thermometerQuote.TickRange);
            _instrumentMonitorGrid.UpdateThermometer(_thermometerQuote);
        }

        /// <summary>
        /// Maps the domain tick range to the UI enum by matching member names; a null input and any
        /// value without a matching case both produce null.
        /// </summary>
        private static QUAREVIA.Framework.UI.Controls.Thermometer.TickRange? getTickRangeUI(QUAREVIA.Monitor.Domain.Data.TickRange? tickRange)
        {
            if (!tickRange.HasValue)
            {
                return null;
            }

            switch (tickRange.Value)
            {
                case QUAREVIA.Monitor.Domain.Data.TickRange.Upward:
                    return QUAREVIA.Framework.UI.Controls.Thermometer.TickRange.Upward;

                case QUAREVIA.Monitor.Domain.Data.TickRange.Downward:
                    return QUAREVIA.Framework.UI.Controls.Thermometer.TickRange.Downward;

                case QUAREVIA.Monitor.Domain.Data.TickRange.Unchanged:
                    return QUAREVIA.Framework.UI.Controls.Thermometer.TickRange.Unchanged;

                case QUAREVIA.Monitor.Domain.Data.TickRange.Undefined:
                    return QUAREVIA.Framework.UI.Controls.Thermometer.TickRange.Undefined;

                default:
                    return null;
            }
        }

        /// <summary>
        /// A style change can alter both the header colors and the thermometer size that sets the
        /// row-headers minimum width.
        /// </summary>
        private void onStyleChanged(object sender, System.EventArgs e)
        {
            updateHeaderColor();
            UpdateColumnsMinWidth();
        }

        /// <summary>
        /// Absolute index 0 is the row-headers column, created first by initialize and not in the
        /// column map, so it is skipped; every other column's font is rebuilt from its virtual
        /// column context within one BeginUpdate/EndUpdate block.
        /// </summary>
        private void onPriceFontSizingStyleChanged(object sender, System.EventArgs e)
        {
            _instrumentMonitorGrid.BeginUpdate();

            FontSizingStyle priceFontSizingStyle = _instrumentMonitorGrid.Style.PriceFontSizingStyle;

            foreach (TreeListColumn column in _instrumentMonitorGrid.Columns)
            {
                if (column.AbsoluteIndex == 0)
                {
                    continue;
                }

                IVirtualTableColumnUI vColumn = GetColumn(column);
                column.AppearanceCell.Font = VisualParametersUtils.GetFont(vColumn.Context, priceFontSizingStyle);
            }

            _instrumentMonitorGrid.EndUpdate();
        }

        #endregion

        #endregion
    }
}
