/*
 * Builds and maintains a tree of builders that fill the rows of a VerticalGridControl for editing
 * one VisualParameters object. Adding a builder to the grid passes a
 * VisualParametersGridBulderInfo down the tree: each builder may create a row of its own and hands
 * the resulting info to its children. Attaching data then pushes the shared VisualParameters into
 * every builder's cells while DataChanged is held back. User edits travel the other way: a cell
 * change writes data back, raises DataChanged and bubbles it up to the root. The root then
 * collects the used colors from the whole tree and flags any color used both as a foreground and
 * as a background. Removal takes the rows out of the grid before it unlinks the builders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.VisualParametersContract;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.MultiCellElements;

using BasicColor = QUAREVIA.Framework.UI.Controls.Types.BasicColors;



namespace QUAREVIA.Market.UI.VisualParameters
{
    using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;

    /// <summary>
    /// Container for all necessary grid info for creation child rows (e.g. inside new group)
    /// </summary>
    public sealed class VisualParametersGridBulderInfo
    {
        /// <summary>
        /// The grid whose rows the builders fill; every info derived from this one keeps the same
        /// grid.
        /// </summary>
        public readonly VerticalGridControl GridControl;
        /// <summary>
        /// The row under which child rows are placed; null means the grid's top-level rows, as
        /// ChildRows shows.
        /// </summary>
        public readonly RowBase ParentRow;
        /// <summary>
        /// Column index of the first data cell; GetDataCell adds its offset to this value.
        /// </summary>
        public readonly int FirstDataCellIndex;
        public readonly IMetadataProvider MetadataProvider;

        public VisualParametersGridBulderInfo(VerticalGridControl gridControl, RowBase parentRow, IMetadataProvider metadataProvider, int firstDataCellIndex)
        {
            GridControl = gridControl.EnsureArgumentNotNull("gridControl");
            MetadataProvider = metadataProvider.EnsureArgumentNotNull();

            // The index is checked against the columns present now, so the grid's columns must
            // exist before this info is built, as the presenter does.
            QUAREVIAUtils.VerifyArgument(firstDataCellIndex >= 0 && firstDataCellIndex < gridControl.Columns.Count, "Index of first data cell is out of columns range!");
            FirstDataCellIndex = firstDataCellIndex;
            ParentRow = parentRow;
        }

        /// <summary>
        /// Keeps the grid, metadata provider and column index of an existing info and changes only
        /// the parent row, so the new info places rows under another row of the same grid.
        /// </summary>
        public VisualParametersGridBulderInfo(VisualParametersGridBulderInfo gridBulderInfo, RowBase parentRow)
        {
            gridBulderInfo.VerifyArgumentNotNull("gridBulderInfo");
            GridControl = gridBulderInfo.GridControl;
            MetadataProvider = gridBulderInfo.MetadataProvider;
            FirstDataCellIndex = gridBulderInfo.FirstDataCellIndex;
            ParentRow = parentRow;
        }

        public RowCollection ChildRows
        {
            get
            {
                if (ParentRow != null)
                    return ParentRow.ChildRows;
                else
                    return GridControl.Rows;
            }
        }
    }

    /// <summary>
    /// Basic implementation buildr of visual parameters grid
    /// It creates, updates and destroys grid rows and cells
    /// </summary>
    public class VisualParametersGridBuilder : IVisualParametersEditor, IDisposable
    {
        protected const string Level3PrefixString = "  ";
        protected static readonly Color Level2BackColor = Color.FromArgb(200, 200, 200);
        protected static readonly Color Level3BackColor = Color.FromArgb(233, 233, 233);
        #region private fields

        /// <summary>
        /// Set only by AddChildBuilder and cleared when this builder or its parent is removed; used
        /// to inherit data and to bubble events up.
        /// </summary>
        private VisualParametersGridBuilder _parentBuilder;

        private readonly IList<VisualParametersGridBuilder> _childBuilders = new List<VisualParametersGridBuilder>();

        /// <summary>
        /// The info passed to AddToGrid; it is null while the builder is not in the grid.
        /// </summary>
        private VisualParametersGridBulderInfo _parentGridBulderInfo;

        /// <summary>
        /// The info returned by InitializeGridRows and handed to the children. It is the same
        /// object as _parentGridBulderInfo when the builder creates no row of its own, and it is
        /// non-null exactly while the builder is in the grid.
        /// </summary>
        private VisualParametersGridBulderInfo _childGridBulderInfo;

        /// <summary>
        /// The same VisualParameters reference as the parent's: AddToGrid and AttachToData pass the
        /// reference down the tree.
        /// </summary>
        private VisualParameters _data;

        /// <summary>
        /// True while data is pushed into cells or read back from them, so cell changes made in
        /// that window do not raise DataChanged.
        /// </summary>
        private bool _isDataChangedEventSuspended;

        #endregion

        protected VisualParametersGridBuilder()
        {
        }

        /// <summary>
        /// Children are linked at once but reach the grid only when this builder is added.
        /// </summary>
        public VisualParametersGridBuilder(IEnumerable<VisualParametersGridBuilder> childBuilders)
        {
            childBuilders.VerifyArgumentNotNull("childBuilders");

            foreach (VisualParametersGridBuilder childBuilder in childBuilders)
                AddChildBuilder(childBuilder);
        }

        /// <summary>
        /// Occurs when user has changed data.
        /// </summary>
        public event EventHandler<EventArgs> DataChanged;

        /// <summary>
        /// Occurs when need show context help based on information from given args.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> ContextHelpRequested;

        /// <summary>
        /// Occurs when data successfully attached to editor
        /// </summary>
        public event EventHandler<EventArgs> DataAttached;

        #region private properties

        private bool IsAddedToGrid
        {
            [DebuggerStepThrough]
            get { return _childGridBulderInfo != null; }
        }

        private bool HasParentBuilder
        {
            [DebuggerStepThrough]
            get { return _parentBuilder != null; }
        }

        private bool IsAttachedToData
        {
            [DebuggerStepThrough]
            get { return _data != null; }
        }

        /// <summary>
        /// True only when InitializeGridRows gave a non-null parent row that differs from the
        /// incoming one. A builder that returns the incoming info shares its parent's rows. This
        /// reads _parentGridBulderInfo, so it has meaning only while the builder is added.
        /// </summary>
        private bool HasOwnGridRows
        {
            [DebuggerStepThrough]
            get { return IsAddedToGrid && _childGridBulderInfo.ParentRow != null && !ReferenceEquals(_childGridBulderInfo.ParentRow, _parentGridBulderInfo.ParentRow); }
        }

        private bool CanRaiseDataChangedEvent
        {
            [DebuggerStepThrough]
            get { return IsAttachedToData && !_isDataChangedEventSuspended; }
        }

        #endregion

        #region protected properties

        protected int ChildIndex
        {
            [DebuggerStepThrough]
            get
            {
                // Position in the parent's child list, or -1 for a root builder. It is computed on
                // each call, so it shifts as siblings are removed.
                if (_parentBuilder != null)
                    return _parentBuilder._childBuilders.IndexOf(this);
                return -1;
            }
        }

        protected int ChildBuildersCount
        {
            [DebuggerStepThrough]
            get
            {
                return _childBuilders.Count;
            }
        }

        /// <summary>
        /// The cell whose change is being handled. It is set only inside onCellValueChanged and is
        /// null otherwise, which lets DoUpdateDataFromGrid overrides read which cell the user
        /// edited.
        /// </summary>
        protected Cell ModifiedCell { get; private set; }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Remove itself.
        /// </summary>
        public void Dispose()
        {
            RemoveBuilder();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Add builder's rows to specified parent row and rows collection
        /// </summary>
        /// <param name="gridBuilderInfo"></param>
        public void AddToGrid(VisualParametersGridBulderInfo gridBuilderInfo)
        {
            _parentGridBulderInfo = gridBuilderInfo.EnsureArgumentNotNull("gridInfo");
            QUAREVIAUtils.Verify(!IsAddedToGrid, "Rows of the builder are already added to grid control.");

            // If the override returns null, _childGridBulderInfo stays null: the builder counts as
            // not added and its children are not added.
            _childGridBulderInfo = InitializeGridRows(_parentGridBulderInfo);
            if (_childGridBulderInfo == null)
            {
                Log.Error("[VisualParametersGridBuilder.AddToGrid]: Initialization of grid rows is failed!");
                return;
            }

            // Rows for this builder and its whole subtree are added inside one layout suspension.
            using (new GridLayoutSuspender(_parentGridBulderInfo.GridControl))
            {
                if (HasOwnGridRows)
                {
                    // The new row goes into the parent's collection first; then its cells are set
                    // up and, if the parent already holds data, filled from it.
                    _parentGridBulderInfo.ChildRows.Add(_childGridBulderInfo.ParentRow);
                    InitializeGridCells(_parentGridBulderInfo);

                    // Inheriting data here lets a builder added after AttachToData show current
                    // values without another AttachToData call.
                    if (HasParentBuilder && _parentBuilder.IsAttachedToData)
                        _data = _parentBuilder._data;
                    updateGridFromData();
                }
                // A builder without rows of its own inherits the data too, so its children,
                // added below, inherit it in turn.
                else if (HasParentBuilder && _parentBuilder.IsAttachedToData)
                    _data = _parentBuilder._data;

                // Children get this builder's info, so they nest under its row when it has one and
                // otherwise share the parent's collection.
                foreach (VisualParametersGridBuilder childBuilder in _childBuilders)
                    childBuilder.AddToGrid(_childGridBulderInfo);
            }
        }

        /// <summary>
        /// Requires AddToGrid first, because the layout suspension reads _parentGridBulderInfo.
        /// Each child gets the same two objects. The color check here acts only when this builder
        /// is the root, so it runs once, after the whole tree is filled.
        /// </summary>
        public void AttachToData(VisualParameters visualParameters, VisualParameters defaultParameters)
        {
            _data = visualParameters.EnsureArgumentNotNull("visualParameters");

            // Defaults are assigned before the cells are filled, so DoAttachToData runs with them
            // already set.
            AssignDefaultParameters(defaultParameters);

            using (new GridLayoutSuspender(_parentGridBulderInfo.GridControl))
            {
                updateGridFromData();
                foreach (VisualParametersGridBuilder childBuilder in _childBuilders)
                    childBuilder.AttachToData(visualParameters, defaultParameters);
                checkColorsConflicts();
            }
            // Raised after the subtree is filled; each child raises its own DataAttached earlier,
            // during the recursion.
            DataAttached.InvokeEventHandler(this, EventArgs.Empty);
        }

        #endregion

        #region protected methods
        protected virtual void DoGridFontChanged() { }

        /// <summary>
        /// Does nothing when the builder is not in the grid; otherwise runs this builder's hook and
        /// then each child's, top-down.
        /// </summary>
        protected internal void OnGridFontChanged()
        {
            if (!IsAddedToGrid)
                return;

            DoGridFontChanged();

            foreach (var childBuilder in _childBuilders)
            {
                childBuilder.OnGridFontChanged();
            }
        }

        /// <summary>
        /// Add new row to parent row and construct new grid builder info
        /// </summary>
        /// <param name="parentGridBuilderInfo"></param>
        /// <returns></returns>
        protected virtual VisualParametersGridBulderInfo InitializeGridRows(VisualParametersGridBulderInfo parentGridBuilderInfo)
        {
            // By default no row is created. Returning the incoming info makes HasOwnGridRows
            // false, so children go straight into the parent's collection; returning null stops
            // AddToGrid.
            return parentGridBuilderInfo;
        }

        protected virtual void InitializeGridCells(VisualParametersGridBulderInfo parentGridBuilderInfo)
        {
        }

        /// <summary>
        /// Receives the colors used both as a foreground and as a background anywhere in the tree.
        /// Children receive the set only through this forwarding in the base method.
        /// </summary>
        protected virtual void ProcessColorsConflict(ICollection<Color> duplicatedColors)
        {
            foreach (VisualParametersGridBuilder childBuilder in _childBuilders)
                childBuilder.ProcessColorsConflict(duplicatedColors);
        }

        protected virtual void DestroyGridRows()
        {
        }

        protected virtual void DoAttachToData(VisualParameters visualParameters) { }

        /// <summary>
        /// Refreshes the cells of the whole subtree. Children are never asked to notify, so only
        /// this builder raises DataChanged, and false means data is not read back from the grid.
        /// </summary>
        protected void UpdateGridFromData(bool toNotifyDataChanged)
        {
            updateGridFromData();

            foreach (VisualParametersGridBuilder childBuilder in _childBuilders)
            {
                childBuilder.UpdateGridFromData(false);
            }

            if (toNotifyDataChanged)
                NotifyDataChanged(false);
        }

        /// <summary>
        /// Add new child builder
        /// </summary>
        /// <param name="childBuilder"></param>
        protected void AddChildBuilder(VisualParametersGridBuilder childBuilder)
        {
            // Rejects self, a builder that already has a parent and one already in a grid, so a
            // child is never linked twice.
            childBuilder.VerifyArgumentNotNull("childBuilder");
            QUAREVIAUtils.Verify(!ReferenceEquals(this, childBuilder), "Builder could not be added as child to itself!");
            QUAREVIAUtils.Verify(!childBuilder.HasParentBuilder, "Specified builder already has parent builder!");
            QUAREVIAUtils.Verify(!childBuilder.IsAddedToGrid, "Specified builder is already added to grid control!");

            _childBuilders.Add(childBuilder);
            childBuilder._parentBuilder = this;

            // When this builder is already in the grid, the child's rows are created at once, and
            // the child inherits data inside its AddToGrid.
            if (IsAddedToGrid)
            {
                childBuilder.AddToGrid(_childGridBulderInfo);
            }
        }

        /// <summary>
        /// Removes itself from the memory (diposes itself)
        /// </summary>
        protected void RemoveBuilder()
        {
            // Grid rows are removed first, while the grid infos are still set; then the builder
            // and its descendants are unlinked.
            removeFromGrid();
            onBuilderRemoved();
        }

        /// <summary>
        /// Must be called when removing itself is needed
        /// </summary>
        protected void RequestRemovalByParent()
        {
            // The index is taken before removal; a root builder ignores the request.
            if (HasParentBuilder)
                _parentBuilder.DoRemoveChildBuilder(ChildIndex);
        }

        /// <summary>
        /// Performs removal by parent builder
        /// </summary>
        /// <param name="index"></param>
        protected virtual void DoRemoveChildBuilder(int index)
        {
            // The parent raises DataChanged rather than the child, because the removed child is
            // unlinked and could no longer bubble the change to the root.
            _childBuilders[index].RemoveBuilder();
            NotifyDataChanged(false);
        }

        protected void NotifyDataChanged(bool toUpdateData)
        {
            // Nothing happens before data is attached or while changes are suspended.
            if (CanRaiseDataChangedEvent)
            {
                if (toUpdateData)
                {
                    // Suspended while the grid is read into data, so cell changes made by the
                    // override do not re-enter here; the finally block clears the flag even if the
                    // override throws.
                    _isDataChangedEventSuspended = true;
                    try
                    {
                        DoUpdateDataFromGrid();
                    }
                    finally
                    {
                        _isDataChangedEventSuspended = false;
                    }
                }
                OnDataChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raise event to notify that data changed
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnDataChanged(EventArgs args)
        {
            // Raised here first and then in each ancestor through OnChildBuilderDataChanged, so a
            // listener on the root hears edits from anywhere in the tree.
            DataChanged.InvokeEventHandler(this, args);
            if (HasParentBuilder)
                _parentBuilder.OnChildBuilderDataChanged(this, args);

            // Runs at every level but acts only at the root, after the root's handlers have run.
            checkColorsConflicts();
        }

        /// <summary>
        /// Performs actions when child builder data changed
        /// </summary>
        /// <param name="childBuilder"></param>
        /// <param name="args"></param>
        protected virtual void OnChildBuilderDataChanged(VisualParametersGridBuilder childBuilder, EventArgs args)
        {
            OnDataChanged(args);
        }

        /// <summary>
        /// Raise event to notify that need to show context help
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnContextHelpRequested(DataEventArgs<int> args)
        {
            // The same args bubble to every ancestor, and each raises its own event.
            ContextHelpRequested.InvokeEventHandler(this, args);
            if (HasParentBuilder)
                _parentBuilder.OnContextHelpRequested(args);
        }

        /// <summary>
        /// Performs updating of data from grid
        /// </summary>
        protected virtual void DoUpdateDataFromGrid() { }

        /// <summary>
        /// Needed subscription\unsubscription to rows events from buisness logic
        /// </summary>
        /// <param name="toSubscribe"></param>
        /// <param name="rows"></param>
        protected void AdjustSubscriptionToCellValueChanged(bool toSubscribe, params Row[] rows)
        {
            // Subscribing the same row twice attaches the handler twice, so each subscribe call
            // needs a matching unsubscribe call.
            foreach (Row row in rows)
            {
                if (toSubscribe)
                    row.CellValueChanged += onCellValueChanged;
                else
                    row.CellValueChanged -= onCellValueChanged;
            }
        }

        /// <summary>
        /// Cells without a ColorPick value are left untouched. The builder must be in the grid,
        /// because the conflict tooltip comes from its grid info's metadata provider.
        /// </summary>
        protected void MarkConflictedCell(Cell cell, ICollection<Color> dublicatedColors, string initialTooltip, bool isGroupApplied)
        {
            ColorPick colorPick = cell.Value as ColorPick;
            if (colorPick == null)
                return;

            // The cell is highlighted only when the group is applied, the pick has a color and
            // that color is in the conflict set; in every other case it returns to its default
            // back color and initialTooltip.
            if (isGroupApplied && !colorPick.NoColor && dublicatedColors.Contains(colorPick.Color))
            {
                cell.BackColor = Framework.UI.Controls.Theming.DefaultColors.BACKGROUND_TOAST_URGENT;
                cell.Tooltip = _parentGridBulderInfo.MetadataProvider.ConflictedColorTooltip;
            }
            else
            {
                cell.ResetBackColor();
                cell.Tooltip = initialTooltip;
            }
        }

        protected static void CollectUsedColors(Cell foreCell, Cell backCell, IList<BasicColor> collectionOfColors)
        {
            Color? foreUsedColor = GetUsedColor(foreCell);
            Color? backUsedColor = GetUsedColor(backCell);

            // A missing or no-color cell becomes Color.Empty, which the conflict check skips.
            BasicColor basicColors = new BasicColor
            {
                ForeColor = foreUsedColor.HasValue ? foreUsedColor.Value : Color.Empty,
                BackColor = backUsedColor.HasValue ? backUsedColor.Value : Color.Empty
            };
            collectionOfColors.Add(basicColors);
        }

        protected static Color? GetUsedColor(Cell cell)
        {
            if (cell == null)
                return null;

            ColorPick colorValue = cell.Value as ColorPick;
            if (colorValue == null)
                return null;

            // Null for a null cell, a value that is not a ColorPick, or a pick marked NoColor.
            return colorValue.NoColor ? null : (Color?)colorValue.Color;
        }

        /// <summary>
        /// The base adds no pairs of its own, only its children's, collected depth-first.
        /// </summary>
        protected virtual IEnumerable<BasicColor> GetUsedColors()
        {
            List<BasicColor> usedColors = new List<BasicColor>();
            foreach (VisualParametersGridBuilder childBuilder in _childBuilders)
            {
                usedColors.AddRange(childBuilder.GetUsedColors());
            }
            return usedColors;
        }

        /// <summary>
        /// Gets the data cell of the given row at the given position counted from the first data
        /// column of the grid; null when the row is missing or the cell is of another type.
        /// </summary>
        protected T GetDataCell<T>(Row row, int dataCellIndex) where T : Cell
        {
            if (row == null || _parentGridBulderInfo == null)
                return null;

            // Example: with FirstDataCellIndex 1, dataCellIndex 1 reads Cells[2].
            return row.Cells[_parentGridBulderInfo.FirstDataCellIndex + dataCellIndex] as T;
        }

        protected VisualParametersGridBuilder GetChildBuilder(int index)
        {
            return _childBuilders[index];
        }


        /// <summary>
        /// Performs actions to set focus from cursor on current builder's grid elements.
        /// </summary>
        /// <returns>returns 'true' if current builder has focusable elements, otherwise 'false'.</returns>
        protected virtual bool DoScrollToBuilder()
        {
            // Focuses the row that this builder's children hang under. For a builder without its
            // own rows, that is the parent's row, or null at the top level.
            RowBase rowBase = _childGridBulderInfo.ParentRow;
            return (rowBase != null && rowBase.Focus());
        }

        /// <summary>
        /// Performs actions to set focus from cursor on current builder's grid elements.
        /// </summary>
        /// <returns>returns 'true' if current builder has focusable elements, otherwise 'false'.</returns>
        protected internal bool ScrollToBuilder()
        {
            // Nothing can take focus while the builder is not in the grid.
            if(!IsAddedToGrid)
            {
                return false;
            }

            // Tries this builder's own elements first, then the children depth-first, and stops at
            // the first that takes focus.
            if(DoScrollToBuilder())
            {
                return true;
            }

            // if all rows in current builder has not focusable elements -- calls 'ScrollToBuilder' in childs builders:            
            foreach(VisualParametersGridBuilder childBuilder in _childBuilders)
            {
                if (childBuilder.ScrollToBuilder())
                {
                    return true;
                }
            }
            return false;
        }

        protected virtual void AssignDefaultParameters(VisualParameters defaultParameters) { }

        protected void ScrollToChildBuilder(int index)
        {
            // Whether any element took focus is ignored.
            GetChildBuilder(index).ScrollToBuilder();
        }

        #endregion

        #region private methods

        private void checkColorsConflicts()
        {
            // Only the root computes conflicts, since only it sees the colors of the whole tree
            // through GetUsedColors.
            if (HasParentBuilder)
                return;

            ICollection<Color> dublicatedColors = calculateDuplicatedColors(GetUsedColors());
            ProcessColorsConflict(dublicatedColors);
        }

        private static void addUniqueColor(IList<Color> colors, Color color)
        {
            // Skips Color.Empty, which marks an unset color, and colors that are already listed.
            if (!color.IsEmpty)
            {
                if (!colors.Contains(color))
                {
                    colors.Add(color);
                }
            }
        }

        /// <summary>
        /// A conflict is a color used as a foreground somewhere and as a background somewhere;
        /// repeats on one side are not conflicts. Example: the pairs (Red, White) and (Black, Red)
        /// give fore [Red, Black] and back [White, Red], so the result is {Red}; the pairs (Red,
        /// White) and (Red, Blue) give an empty set.
        /// </summary>
        private static ICollection<Color> calculateDuplicatedColors(IEnumerable<BasicColor> colors)
        {
            List<Color> foreColors = new List<Color>();
            List<Color> backColors = new List<Color>();

            HashSet<Color> dousbleColors = new HashSet<Color>();

            foreach (BasicColor color in colors)
            {
                addUniqueColor(foreColors, color.ForeColor);
                addUniqueColor(backColors, color.BackColor);
            }

            foreach (Color foreColor in foreColors)
            {
                if (backColors.Contains(foreColor))
                {
                    dousbleColors.Add(foreColor);
                }
            }

            return dousbleColors;
        }

        #region handler end eventSubscription\unsubscription

        private void onCellValueChanged(object sender, CellValueChangedEventArgs args)
        {
            // ColumnIndex indexes the cells of the sender row; the handler is attached only
            // through AdjustSubscriptionToCellValueChanged, so the sender is a Row.
            ModifiedCell = ((Row)sender).Cells[args.ColumnIndex];
            try
            {
                NotifyDataChanged(true);
            }
            finally
            {
                // Cleared even if the handling throws.
                ModifiedCell = null;
            }
        }
        #endregion

        #region Remove logic

        private void onBuilderRemoved()
        {
            // Unlinked from the parent's list before the recursion.
            if (HasParentBuilder)
                _parentBuilder._childBuilders.Remove(this);
            onParentBuilderRemoved();
        }

        /// <summary>
        /// Recursively clears every descendant's child list and parent link; grid state is not
        /// touched here.
        /// </summary>
        private void onParentBuilderRemoved()
        {
            foreach (VisualParametersGridBuilder childBuilder in _childBuilders)
                childBuilder.onParentBuilderRemoved();
            _childBuilders.Clear();
            _parentBuilder = null;
        }

        #endregion

        #region Remove from grid

        private void removeFromGrid()
        {
            if (!IsAddedToGrid)
                return;

            // A builder with its own row removes that one row, which takes the children's rows
            // with it; the children only have their state cleared.
            if (HasOwnGridRows)
            {
                onRemovedFromGrid(true, true);
                return;
            }

            // Without its own rows, this builder's children sit in the parent's collection, so
            // each child removes its own rows.
            foreach (VisualParametersGridBuilder childBuilder in _childBuilders)
                childBuilder.removeFromGrid();

            onRemovedFromGrid(false, false);
        }

        /// <summary>
        /// callChilds clears the descendants' grid state without removing rows, and the second flag
        /// removes this builder's row from the parent collection. Both infos are set to null, so
        /// IsAddedToGrid becomes false.
        /// </summary>
        private void onRemovedFromGrid(bool callChilds, bool toRemoveOwnAndChildRowsInThisBuilder)
        {
            if (callChilds)
            {
                foreach (VisualParametersGridBuilder childBuilder in _childBuilders)
                    childBuilder.onRemovedFromGrid(true, false);
            }
            DestroyGridRows();
            if (toRemoveOwnAndChildRowsInThisBuilder)
                _parentGridBulderInfo.ChildRows.Remove(_childGridBulderInfo.ParentRow);

            _parentGridBulderInfo = null;
            _childGridBulderInfo = null;
        }

        #endregion

        private void updateGridFromData()
        {
            // Needs both data and rows, so whichever of AttachToData and AddToGrid comes second
            // fills the cells.
            if (!(IsAttachedToData && IsAddedToGrid)) return;

            // Without this flag, cell writes made by DoAttachToData would fire onCellValueChanged
            // and be reported as a user edit.
            _isDataChangedEventSuspended = true;
            try
            {
                DoAttachToData(_data);
            }
            finally
            {
                _isDataChangedEventSuspended = false;
            }
        }

        #endregion
    }
}
