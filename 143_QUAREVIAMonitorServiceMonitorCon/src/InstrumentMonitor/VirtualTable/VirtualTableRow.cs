/*
 * Models one row of a virtual table: one cell per column, an optional parent row and child rows,
 * and captions, colour and metadata built from the row's IndicatorData. Create builds the row and
 * then adds one VirtualTableCell per column, so the constructor's UpdateMetadata call runs while
 * there are no cells yet. For a condition row, UpdateActiveConditionsInfo collects the cells whose
 * condition is currently true. For a collapsed output row, UpdateActiveChildConditions pushes the
 * first active child condition in each column down into that column's cell. Equality and hashing
 * come from the indicator data alone, and a row's index is its position in a list shared with the
 * other rows.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Market.Service.StudyEngineContract;
    using QUAREVIA.Monitor.Service.Components;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;
    using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
    using QUAREVIA.Monitor.Service.Resources;

    internal sealed class VirtualTableRow : IVirtualTableRow, IVirtualTableRowUI
    {
        #region Constants

        private const string CONDITION = "Condition";
        private const string STUDY = "Study";

        #endregion

        #region Private fields

        private readonly IndicatorData _indicatorData;
        /// <summary>
        /// The shared list of table rows; it is used only by GetIndex, whose IndexOf relies on the
        /// Equals override, so it finds the first row with equal indicator data.
        /// </summary>
        private readonly IList<VirtualTableRow> _rows;

        private VirtualTableRow _parentRow;
        /// <summary>
        /// Held as the UI interface, but getFirstActiveChildCondition and
        /// getAreChildConditionsCustomModified cast each entry to VirtualTableRow, so only
        /// VirtualTableRow instances may be added here.
        /// </summary>
        private readonly IList<IVirtualTableRowUI> _childRows;
        /// <summary>
        /// Held as the UI interface, but the indexer casts entries to VirtualTableCell; createCells
        /// only adds that type.
        /// </summary>
        private readonly IList<IVirtualTableCellUI> _cells;

        private string _shortCaption;
        private string _longCaption;
        private Color _captionColor;
        /// <summary>
        /// Replaced wholesale by UpdateActiveConditionsInfo rather than edited in place, and it
        /// stays empty for output rows.
        /// </summary>
        private IList<IVirtualTableCellUI> _activeConditionCells;
        private bool _isCollapsed;

        private bool _isVisible = true;
        private bool _isIndicatorVisible = true;
        private readonly IVirtualTableCellOwner _owner;
        private readonly Dictionary<MetadataProperties, string> _metadata = new Dictionary<MetadataProperties, string>();

        #endregion

        private VirtualTableRow(IndicatorData indicatorData, bool isCollapsed, int cellsCount,
                                IList<VirtualTableRow> rows, IVirtualTableCellOwner owner)
        {
            _indicatorData = indicatorData.EnsureArgumentNotNull();
            _rows = rows.EnsureArgumentNotNull("rows");
            _owner = owner.EnsureArgumentNotNull("owner");
            _parentRow = null;

            _childRows = new List<IVirtualTableRowUI>();
            _activeConditionCells = new List<IVirtualTableCellUI>();
            _cells = new List<IVirtualTableCellUI>(cellsCount);
            _isCollapsed = isCollapsed;

            // Runs before createCells, so here updateCellsMetadata invalidates nothing and the
            // active-conditions list stays empty.
            UpdateMetadata();
        }

        #region IVirtualTableRowUI

        IDictionary<MetadataProperties, string> IVirtualTableRowUI.Metadata
        {
            // A copy is returned, so callers cannot change the row's metadata.
            get { return new Dictionary<MetadataProperties, string>(_metadata); }
        }

        bool IVirtualTableRowUI.IsCondition
        {
            get { return _indicatorData.IsCondition; }
        }

        bool IVirtualTableRowUI.HasColors
        {
            // Condition rows always report colours; output rows defer to their curve.
            get { return _indicatorData.IsCondition || _indicatorData.Curve.HasColors; }
        }

        bool IVirtualTableRowUI.IsRoot
        {
            get { return _indicatorData.Study.IsRootStudy; }
        }

        string IVirtualTableRowUI.ShortCaption
        {
            get { return _shortCaption; }
        }

        string IVirtualTableRowUI.LongCaption
        {
            get { return _longCaption; }
        }

        Color IVirtualTableRowUI.CaptionColor
        {
            get { return _captionColor; }
        }

        IEnumerable<IVirtualTableCellUI> IVirtualTableRowUI.ActiveConditionCells
        {
            get { return _activeConditionCells; }
        }

        int IVirtualTableRowUI.ActiveConditionsCount
        {
            get { return _activeConditionCells.Count; }
        }

        IVirtualTableRowUI IVirtualTableRowUI.ParentRow
        {
            get { return _parentRow; }
        }

        IEnumerable<IVirtualTableCellUI> IVirtualTableRowUI.Cells
        {
            get { return _cells; }
        }

        int IVirtualTableRowUI.CellsCount
        {
            get { return _cells.Count; }
        }

        IEnumerable<IVirtualTableRowUI> IVirtualTableRowUI.ChildRows
        {
            get { return _childRows; }
        }

        int IVirtualTableRowUI.ChildRowsCount
        {
            get { return _childRows.Count; }
        }

        #endregion

        IEnumerable<IVirtualTableRow> IVirtualTableRow.ChildRows
        {
            get
            {
                foreach (IVirtualTableRow row in _childRows)
                {
                    yield return row;
                }
            }
        }

        int IVirtualTableRow.GetChildIndex(IVirtualTableRow child)
        {
            // A child that is not an IVirtualTableRowUI becomes null, so the lookup returns -1
            // unless the list holds a null entry.
            var childAsUI = child as IVirtualTableRowUI;

            return _childRows.IndexOf(childAsUI);
        }

        int IVirtualTableRow.ChildRowsCount
        {
            get { return _childRows.Count; }
        }

        IVirtualTableCell IVirtualTableRow.this[int index]
        {
            get { return this[index]; }
        }

        IndicatorData IVirtualTableRow.Indicator
        {
            get { return _indicatorData; }
        }

        IVirtualTableRow IVirtualTableRow.ParentRow
        {
            get { return _parentRow; }
        }

        /// <summary>
        /// Always null for this row type.
        /// </summary>
        public IMonitorVisualParametersContext Context
        {
            get { return null; }
        }

        IEnumerator<IVirtualTableCell> IEnumerable<IVirtualTableCell>.GetEnumerator()
        {
            foreach (IVirtualTableCellUI cell in _cells)
            {
                yield return (IVirtualTableCell)cell;
            }
        }

        public IEnumerator GetEnumerator()
        {
            // The non-generic enumerator forwards to the typed one, so both yield the same cells
            // in column order.
            return ((IEnumerable<IVirtualTableCell>)this).GetEnumerator();
        }

        bool IEquatable<IVirtualTableRow>.Equals(IVirtualTableRow other)
        {
            if (other == null)
            {
                return false;
            }

            return Equals(_indicatorData, other.Indicator);
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public bool IsIndicatorVisible
        {
            get { return _isIndicatorVisible; }
            set { _isIndicatorVisible = value; }
        }

        public bool CanConditionBeAdded
        {
            get
            {
                if (_indicatorData.IsEmpty)
                {
                    return false;
                }

                // Empty rows were rejected above, so Curve is read only for non-empty indicator
                // data.
                bool result = _indicatorData.Curve.CanAddCondition;
                if (result && !_indicatorData.IsCondition)
                {
                    // For an output row, only the curve's first visible output may take a
                    // condition: with outputs A hidden, B visible and C visible, B's row returns
                    // true and C's returns false. If no output is visible, CanAddCondition
                    // decides.
                    foreach (IStudyOutput studyOutput in _indicatorData.Curve.StudyOutputs)
                    {
                        if (studyOutput.IsVisible)
                        {
                            return ReferenceEquals(studyOutput, _indicatorData.Output);
                        }
                    }
                }

                return result;
            }
        }

        public bool IsCustomObject
        {
            get
            {
                if (_indicatorData.IsEmpty)
                {
                    return false;
                }

                return _indicatorData.IsCondition || _indicatorData.Study.IsCustomStudy ||
                       _indicatorData.Study.IsCustomTradingSystem;
            }
        }

        public bool CanStudyBeAdded
        {
            get { return _indicatorData.Curve.CanBeUnderlyingForStudy; }
        }

        /// <summary>
        /// Toggling the state refreshes the cells at once, so collapsing shows the children's
        /// summary and expanding clears it.
        /// </summary>
        public void ChangeRowCollapsedState()
        {
            _isCollapsed = !_isCollapsed;

            UpdateActiveChildConditions();
        }

        /// <summary>
        /// Cells must be created after construction, because each VirtualTableCell is given this
        /// row.
        /// </summary>
        public static VirtualTableRow Create(IndicatorData indicatorData, bool isCollapsed,
                                             IList<IVirtualTableColumnUI> columns, IList<VirtualTableRow> rows,
                                             IVirtualTableCellOwner owner)
        {
            var row = new VirtualTableRow(indicatorData, isCollapsed, columns.Count, rows, owner);
            row.createCells(columns, owner);
            return row;
        }

        public int Index
        {
            get { return GetIndex(); }
        }

        public VirtualTableCell this[int index]
        {
            get { return (VirtualTableCell)_cells[index]; }
        }

        public VirtualTableRow ParentRow
        {
            get { return _parentRow; }
            set { _parentRow = value; }
        }

        public IList<IVirtualTableRowUI> ChildRows
        {
            get { return _childRows; }
        }

        public IVirtualTableRowUI RowAsUI
        {
            get { return this; }
        }

        public bool IsCollapsed
        {
            get { return _isCollapsed; }
        }

        public void UpdateActiveChildConditions()
        {
            if (_indicatorData.IsCondition)
            {
                return;
            }

            for (int i = 0; i < _cells.Count; i++)
            {
                var cell = this[i];

                // When expanded, null and false are passed so the cell drops any summary it showed
                // while collapsed.
                ICondition condition = _isCollapsed ? getFirstActiveChildCondition(i) : null;
                bool areConditionsCustomModified = _isCollapsed ? getAreChildConditionsCustomModified(i) : false;

                // Each child row must have at least as many cells as this row, or the child
                // indexer throws for a higher column index.
                cell.UpdateActiveChildCondition(condition, areConditionsCustomModified);
            }
        }

        public void Add(VirtualTableCell cell)
        {
            _cells.Add(cell);
        }
        
        public void RemoveCell(int columnIndex)
        {
            // Later cells shift down by one, so column indexes after columnIndex change.
            _cells.RemoveAt(columnIndex);
        }

        public int GetIndex()
        {
            return _rows.IndexOf(this);
        }

        public void UpdateMetadata()
        {
            string abbreviation = _indicatorData.Study.Abbreviation;
            // For a curve named Close with abbreviation SMA this stores "Close:SMA"; the output
            // branch reuses it, so it has to be set before the branch.
            _metadata[MetadataProperties.CurveNameAndAbr] = string.Format("{0}:{1}", _indicatorData.Curve.Name, abbreviation);
            if (_indicatorData.IsCondition)
            {
                _shortCaption = 
                    IndicatorCaptionBuilder.CreateConditionCaption(_indicatorData, _owner.AreIndicatorParametersShown, null);
                // Condition rows use the same text for the short and long caption.
                _longCaption = _shortCaption;

                _metadata[MetadataProperties.IndicatorType] = CONDITION;
                _metadata[MetadataProperties.IndicatorName] = _indicatorData.Condition.Name;
                _metadata[MetadataProperties.IndicatorNameAndAbr] = _indicatorData.Condition.Name;
                _metadata[MetadataProperties.StudyNameAndAbr] = _indicatorData.IndicatorName;
                _captionColor = _indicatorData.Condition.Color;

                // If condition changes, we need to update the active conditions counter in our headers
                UpdateActiveConditionsInfo();
            }
            else
            {
                // The short and long captions differ only in the boolean given to
                // CreateOutputCaption.
                _shortCaption = IndicatorCaptionBuilder.CreateOutputCaption(_indicatorData, true, 
                    _owner.AreIndicatorParametersShown);
                _longCaption = IndicatorCaptionBuilder.CreateOutputCaption(_indicatorData, false,
                    _owner.AreIndicatorParametersShown);

                _metadata[MetadataProperties.IndicatorType] = STUDY;
                _metadata[MetadataProperties.IndicatorName] = abbreviation;
                _metadata[MetadataProperties.IndicatorNameAndAbr] = _metadata[MetadataProperties.CurveNameAndAbr];
                _metadata[MetadataProperties.StudyNameAndAbr] = string.Format("{0}:{1}", _indicatorData.IndicatorName, abbreviation);
                _captionColor = _indicatorData.Output.Color;
            }
            _metadata[MetadataProperties.Abbreviation] = abbreviation;

            // Cells are invalidated last, after every caption, colour and metadata entry has been
            // updated.
            updateCellsMetadata();
        }

        public bool UpdateActiveConditionsInfo()
        {
            if (!_indicatorData.IsCondition)
            {
                return false;
            }

            List<IVirtualTableCellUI> newActiveConditionCells = new List<IVirtualTableCellUI>();
            foreach (IVirtualTableCellUI cell in _cells)
            {
                // Only condition cells whose Value equals true count, so a false value leaves a
                // cell out.
                if (cell.IsCondition && ((VirtualTableCell)cell).Indicator.Condition.Value == true)
                {
                    newActiveConditionCells.Add(cell);
                }
            }

            // The caller learns whether the set of active cells changed, which lets it skip
            // updates when nothing changed.
            bool wasConditionChanged = !ArrayUtil.ListEquals(_activeConditionCells, newActiveConditionCells);
            _activeConditionCells = newActiveConditionCells;
            
            return wasConditionChanged;
        }

        #region Private methods

        private void updateCellsMetadata()
        {
            foreach (IVirtualTableCellUI cell in _cells)
            {
                ((IVirtualTableCell)cell).Invalidate();
            }
        }


        private void createCells(IEnumerable<IVirtualTableColumnUI> columns, IVirtualTableCellOwner owner)
        {
            foreach (IVirtualTableColumnUI column in columns)
            {
                _cells.Add(new VirtualTableCell(this, column, owner));
            }
        }

        // Returns the first active condition among the child rows in the given column, or null if there is none.
        private ICondition getFirstActiveChildCondition(int columnIndex)
        {
            foreach (IVirtualTableRowUI childRowUI in _childRows)
            {
                // The cast requires every child to be a VirtualTableRow.
                VirtualTableRow childRow = (VirtualTableRow) childRowUI;
                
                VirtualTableCell cell = childRow[columnIndex];

                ICondition condition = cell.Indicator.Condition;
                // Children are checked in list order, so the earliest child with a true condition
                // wins in that column.
                if (condition != null && condition.Value == true)
                {
                    return condition;
                }
            }

            return null;
        }

        private bool getAreChildConditionsCustomModified(int columnIndex)
        {
            foreach (IVirtualTableRowUI childRowUI in _childRows)
            {
                VirtualTableRow childRow = (VirtualTableRow) childRowUI;
                VirtualTableCell cell = childRow[columnIndex];

                // One custom-modified child cell in the column is enough to flag the collapsed
                // summary.
                if (cell.IsCustomModified)
                {
                    return true;
                }
            }

            return false;
        }
        
        #endregion

        #region object override

        public override bool Equals(object obj)
        {
            // Any IVirtualTableRow can compare equal to this row, because only the indicator data
            // is compared.
            var other = obj as IVirtualTableRow;
            if (other == null)
            {
                return false;
            }

            return ((IEquatable<IVirtualTableRow>)this).Equals(other);
        }

        public override int GetHashCode()
        {
            return _indicatorData.GetHashCode();
        }

        public override string ToString()
        {
            // Empty until UpdateMetadata has set a caption.
            if (_shortCaption == null)
            {
                return string.Empty;
            }

            if (!_indicatorData.IsCondition)
            {
                return _shortCaption;
            }

            // Condition rows add their count of active cells to the caption through the resource
            // template.
            return string.Format(Resource.ActiveConditionsCountHeaderTemplate, _shortCaption,
                                 _activeConditionCells.Count);
        }
        #endregion
    }
}
