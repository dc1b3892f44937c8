/*
 * Models a preview row that can sit in a tree, owns its list of cells and keeps a cache of the
 * cells that show an active condition. The ParentRow setter is the single place where parent links
 * change, and it keeps each parent's child list in step. A row built from a parent inherits that
 * parent's table, so a whole tree shares one table. AdjustToColumns reorders and creates cells to
 * match a column sequence. Every change to the cell list rebuilds the active-condition cache.
 * Captions switch between parameterised and parameterless variants through
 * AreIndicatorParametersShown.
 */
using System;
using System.Collections.Generic;

using Drawing = System.Drawing;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.Preview
{
    internal sealed class VirtualTableRow : IVirtualTableRowUI, IVisualParametersContextProvider
    {
        public readonly VirtualTable Table; //cannot be null or replaced

        public string ShortCaption = null;
        public string LongCaption = null;
        public string ParameterlessShortCaption = null;
        public string ParameterlessLongCaption = null;
        /// <summary>
        /// Defaults to black unless the owner sets another color.
        /// </summary>
        public Drawing.Color CaptionColor = Drawing.Color.Black;

        public bool IsCollapsed = false;
        public bool IsCondition = false; //to be exact it is HasConditions

        /// <summary>
        /// Change only through ParentRow, which also updates the old and new parents' _childRows.
        /// </summary>
        private VirtualTableRow _parentRow;
        private readonly List<IVirtualTableRowUI> _childRows = new List<IVirtualTableRowUI>();
        private readonly List<IVirtualTableCellUI> _cells = new List<IVirtualTableCellUI>();
        /// <summary>
        /// Derived from _cells by UpdateActiveConditionCells. Flag changes made later by a cell's
        /// generators are not seen here until that method runs again.
        /// </summary>
        private readonly IList<IVirtualTableCellUI> _activeConditionCells = new List<IVirtualTableCellUI>();
        private bool _isVisible = true;
        public Dictionary<MetadataProperties, string> Metadata = new Dictionary<MetadataProperties, string>();
        /// <summary>
        /// When false, both caption getters return the parameterless variants, which stay null
        /// unless assigned.
        /// </summary>
        private bool _areIndicatorParametersShown = true;

        public IMonitorVisualParametersContext Context
        {
            get { return null; }
        }

        public VirtualTableRow(VirtualTable table)
        {
            Table = table.EnsureArgumentNotNull("table");
        }

        /// <summary>
        /// Assigning ParentRow also registers this row in the parent's children, and Table is
        /// copied so the whole tree shares one table.
        /// </summary>
        public VirtualTableRow(VirtualTableRow parentRow)
        {
            ParentRow = parentRow.EnsureArgumentNotNull();
            Table = ParentRow.Table; //any row should have table ref
        }

        #region IVirtualTableRow Members

        string IVirtualTableRowUI.ShortCaption 
        {
            get
            {
                if (!_areIndicatorParametersShown)
                    return ParameterlessShortCaption;
                return ShortCaption;
            }
        }

        string IVirtualTableRowUI.LongCaption 
        {
            get
            {
                if (!_areIndicatorParametersShown)
                    return ParameterlessLongCaption;
                return LongCaption;
            }
        }

        Drawing.Color IVirtualTableRowUI.CaptionColor
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return CaptionColor; }
        }

        IEnumerable<IVirtualTableCellUI> IVirtualTableRowUI.ActiveConditionCells
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _activeConditionCells; }
        }

        int IVirtualTableRowUI.ActiveConditionsCount 
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _activeConditionCells.Count; }
        }

        IDictionary<MetadataProperties, string> IVirtualTableRowUI.Metadata
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return Metadata; }
        }

        #endregion

        #region VirtualTableRow Members

        public bool AreIndicatorParametersShown
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _areIndicatorParametersShown; }
            [System.Diagnostics.DebuggerStepThrough]
            set { _areIndicatorParametersShown = value; }
        }

        #endregion

        #region IVirtualTableObject Members

        bool IVirtualTableRowUI.IsCondition 
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return IsCondition; }
        }

        bool IVirtualTableRowUI.HasColors
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return true; } //virtual method in Table-Row impl
        }

        /// <summary>
        /// A row built with the table constructor and never given a parent is a root.
        /// </summary>
        bool IVirtualTableRowUI.IsRoot
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ParentRow == null; }
        }

        /// <summary>
        /// Resolved by the table on every read.
        /// </summary>
        int IVirtualTableRowUI.Index
        {
            get { return Table.GetIndex(this); }
        }

        bool IVirtualTableRowUI.IsCollapsed
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return IsCollapsed; }
        }

        public bool IsVisible 
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _isVisible; }
            [System.Diagnostics.DebuggerStepThrough]
            set { _isVisible = value; }
        }

        IEnumerable<IVirtualTableRowUI> IVirtualTableRowUI.ChildRows
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _childRows; }
        }

        int IVirtualTableRowUI.ChildRowsCount
        {
            get { return _childRows.Count; }
        }

        public IEnumerable<IVirtualTableCellUI> Cells
        {
            get { return _cells; }
        }

        int IVirtualTableRowUI.CellsCount
        {
            get { return _cells.Count; }
        }

        IVirtualTableRowUI IVirtualTableRowUI.ParentRow
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ParentRow; }
        }

        #endregion

        #region VirtualTableRow Members

        /// <summary>
        /// Moving a row from parent A to parent B removes it from A's children and adds it to B's.
        /// Assigning the current parent again does nothing, so no duplicate entry appears.
        /// Assigning null detaches the row.
        /// </summary>
        public VirtualTableRow ParentRow
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _parentRow; }
            set
            {
                if (_parentRow != value)
                {
                    if (_parentRow != null)
                        _parentRow._childRows.Remove(this);
                    _parentRow = value;
                    if (_parentRow != null)
                        _parentRow._childRows.Add(this);
                }
            }
        }

        public bool HasChildren
        {
            get { return _childRows.Count > 0; }
        }

        /// <summary>
        /// Throws if the index is out of range, or if the stored cell is not a VirtualTableCell,
        /// since AddCell accepts any IVirtualTableCellUI.
        /// </summary>
        public VirtualTableCell GetCell(int index)
        {
            return (VirtualTableCell)_cells[index];
        }

        public void AddCell(IVirtualTableCellUI cell)
        {
            _cells.Add(cell.EnsureArgumentNotNull());
            this.UpdateActiveConditionCells();
        }

        public void ClearCells()
        {
            _cells.Clear();
            this.UpdateActiveConditionCells();
        }

        /// <summary>
        /// Columns are matched by reference. With columns [A, B, C] and existing cells for C, A and
        /// X, the result is [cell A, new cell B, cell C], and X is dropped. Each matched cell is
        /// removed as it is used, so a column listed twice gets a new cell the second time.
        /// </summary>
        public void AdjustToColumns(IEnumerable<IVirtualTableColumnUI> columns)
        {
            columns.VerifyArgumentNotNull("columns");
            var cells = new List<IVirtualTableCellUI>();
            foreach (var column in columns)
            {
                var index = _cells.FindIndex(cell => cell.Column == column);
                // check if there is not a due cell
                if (index == -1)
                {
                    // if so add a new one
                    cells.Add(new VirtualTableCell(column, this));
                } else
                {
                    // or there is a cell that should be at this column position   
                    cells.Add(_cells[index]);
                    // remove it
                    _cells.RemoveAt(index);
                }
            }
            // The cell list is replaced in column order, and the condition cache is rebuilt to
            // match.
            _cells.Clear();
            _cells.AddRange(cells);
            this.UpdateActiveConditionCells();
        }

        /// <summary>
        /// Walks backwards because each reassignment removes the child from _childRows; a forward
        /// loop would skip entries. Children become siblings of this row, or roots if this row has
        /// no parent. Children that are not VirtualTableRow instances stay attached. This row
        /// itself keeps its place.
        /// </summary>
        public void MoveChildsToParent()
        {
            for (var childNo = _childRows.Count - 1; childNo >= 0; childNo--)
            {
                var childRow = _childRows[childNo] as VirtualTableRow;
                if (childRow != null)
                {
                    childRow.ParentRow = ParentRow; //chain
                }
            }
        }

        /// <summary>
        /// Only VirtualTableCell instances with a shape or a filled background are counted; other
        /// cell types are never active.
        /// </summary>
        public void UpdateActiveConditionCells()
        {
            _activeConditionCells.Clear();
            foreach (var cell in _cells)
            {
                var virtualCell = cell as VirtualTableCell;
                if (virtualCell != null)
                {
                    if (virtualCell.ToDrawShape || virtualCell.ToFillBackground)
                        _activeConditionCells.Add(cell);
                }
            }
        }

        #endregion

        #region Object overrides

        /// <summary>
        /// A null caption gives an empty string. A leaf row shows its caption with the
        /// active-condition count through the resource template; a row with children shows only its
        /// caption.
        /// </summary>
        public override string ToString()
        {
            var shortCaption = ((IVirtualTableRowUI)this).ShortCaption;
            if (shortCaption == null)
                return String.Empty;

            if (!this.HasChildren)
            {
                return String.Format(Service.Resources.Resource.ActiveConditionsCountHeaderTemplate, shortCaption,
                                     _activeConditionCells.Count);
            }
            return shortCaption;
        }

        #endregion
    }
}
