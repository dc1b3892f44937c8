/*
 * Shows a spread matrix as a grid of spread cells framed by a column-header strip, a row-header
 * strip and a corner intersection, with each area drawn by its own painter. The model sets up a
 * TableCellStorage that all three painters share, and layout then places the painters so that
 * adjacent ones overlap by one grid border. User actions such as the pivot, outright visibility
 * and month edits are written to the shared PreferencesTable, and ApplyPreferences turns those
 * values back into layout. Scrolling decides how many diagonal outrights show in the grid, and
 * focus and selection are moved between the grid and the header strips to match. Context menus are
 * rebuilt on every open from reused item instances.
 */
namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView {
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.UI.Controls.Grid;
    using QUAREVIA.Framework.UI.Controls.Menu;
    using QUAREVIA.Framework.UI.Controls.ScrollBar;
    using QUAREVIA.Framework.UI.Controls.ToolTipController;
    using QUAREVIA.Framework.UI.Nugget;
    using QUAREVIA.Market.Model.SpreadMatrixContract;
    using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
    using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
    using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
    using QUAREVIA.Market.UI.Widget.SpreadMatrix.ColumnPicker;
    using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
    using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;
    using ToolStripSeparator = QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator;

    internal partial class SpreadMatrixTableView : SpreadMatrixViewBase<ITableStorage> {
        /// <summary>
        /// Set each time a header menu opens. It is false only when the click hit the row-header
        /// panel, and an intersection click counts as horizontal. OnManageSeriesDialogOpened uses
        /// it to pick which commodity to edit.
        /// </summary>
        private bool _isContextMenuOnHorizontalHeader = true;
        private ToolStripMenuItem _manageOutrightsToolStripMenuItem;
        private ToolStripMenuItem _removeMonthToolStripMenuItem;
        private ToolStripMenuItem _columnHeadersToolStripMenuItem;
        private ToolStripMenuItem _rowHeadersToolStripMenuItem;
        private ToolStripMenuItem _rowsAndColumnsToolStripMenuItem;
        private ToolStripMenuItem _copyFormulaToolStripMenuItem;
        private ToolStripMenuItem _createQFormulaToolStripMenuItem;
        private ToolStripMenuItem _swapToolStripMenuItem;
        private ToolStripMenuItem _editQFormulaToolStripMenuItem;

        /// <summary>
        /// Written first by SerializeToArchive. DeserializeFromArchive accepts this value and 0.
        /// </summary>
        public const UInt16 SPREAD_MATRIX_TABLE_VIEW_VERSION = 0x0001;
        /// <summary>
        /// Filler rectangles next to the scrollbars, computed in UpdateSrollBars and outlined in
        /// paintScrollbarOffsets.
        /// </summary>
        private Rectangle _horizontalScrollbarOffsetElement = Rectangle.Empty;
        private Rectangle _verticalScrollbarOffsetElement = Rectangle.Empty;
        private readonly SymbolPaintHelper _symbolPaintingHelper;
        private readonly GridPainter _gridPainter;
        private readonly HorizontalHeadersPainter _horizontalHeadersPainter;
        private readonly VerticalHeadersPainter _verticalHeadersPainter;
        private readonly HeadersIntersectionPainter _intersectionPainter;
        // Stores the location of the previously active cell when the user navigates outside the grid.
        private GridIndex _baseIndex = GridIndex.Empty;

        /// <summary>
        /// Three fixed slots rewritten by OnHoveredIndexChanged. Slot 0 is the hovered cell, slot 1
        /// a header cell, and slot 2 either the dependent outright or the row header. Empty slots
        /// have a null painter.
        /// </summary>
        private readonly PainterIndexPair[] _highlightedCells = new PainterIndexPair[]{new PainterIndexPair(), new PainterIndexPair(), new PainterIndexPair()};

        internal SpreadMatrixTableView(SpreadMatrixPanel spreadMatrixPanel
                                     , ISpreadMatrix spreadMatrix
                                     , IDialogAndViewLauncher dialogLauncher
                                     , IOrderGraphics orderGraphics
                                     , IAccountProvider accountProvider
                                     , ITradingStateProvider tradingStateProvider)
            : base(spreadMatrixPanel, spreadMatrix, dialogLauncher, orderGraphics, accountProvider, tradingStateProvider) {

            // The header symbol helper is built from the style here and reconfigured in
            // spreadMatrixStyle_Changed.
            _symbolPaintingHelper = new SymbolPaintHelper(_paintingUtils, spreadMatrix.Style.HeaderFontData, spreadMatrix.Style.HeaderTextColor, spreadMatrix.Style.ContractSuffixColor);
            _intersectionPainter = new HeadersIntersectionPainter(areHorizontalOutrightsVisible: true, areVerticalOutrightsVisible: true, style: _spreadMatrix.Style);

            _horizontalHeadersPainter = new HorizontalHeadersPainter(true, _spreadMatrix.Style, _symbolPaintingHelper);
            _verticalHeadersPainter = new VerticalHeadersPainter(true, _spreadMatrix.Style, _symbolPaintingHelper);

            _gridPainter = new GridPainter(_spreadMatrix.Style);
            // Focus starts at the top-left grid cell. Header painters derive their focus from this
            // index in GetPreferableIndexToFocus.
            _baseIndex = new GridIndex(0, 0);

            // Tab order is grid, then row headers, then column headers.
            // verifyPainterStillAbleToContainFocus looks up the grid's position in this list.
            _currentTabIndex = 0;
            _tabStops.Add(_gridPainter);
            _tabStops.Add(_verticalHeadersPainter);
            _tabStops.Add(_horizontalHeadersPainter);
            PainterBase currentPainter = _tabStops[_currentTabIndex];
            _focusedPair = new PainterIndexPair(currentPainter, GetPreferableIndexToFocus(currentPainter));

            _spreadMatrixPanel.VScrollBar.Minimum = 0;
            _spreadMatrixPanel.HScrollBar.Minimum = 0;

            // Menu items must exist before ApplyPreferences runs, because applying the outright
            // keys updates their check marks.
            initializeContextMenuItems();
            SubscribeToSpreadMatrix();
            subscribeToSpreadMatrixPanel();
            subscribeToSpreadMatrixStyle();
            _spreadNuggetStyle.CanNuggetsBeDisplayedAsHeaders = true;
            _spreadNuggetStyle.IsPyramid = false;

            // Applies every preference key once so that the first layout matches the stored
            // settings.
            ApplyPreferences(PreferencesTable.BuildFullListOfKeys());

            UpdateCellSize();
        }
        /// <summary>
        /// Cell-area and outright-panel clicks get the cells menu, but only when a nugget was hit.
        /// Header-panel and intersection clicks get the headers menu. Clicks anywhere else leave
        /// the strip unchanged.
        /// </summary>
        protected override void ConstructContextMenuStrip(Point location) {
            if (_horizontalHeadersPainter.OutrightPanel.Contains(location)
                || _verticalHeadersPainter.OutrightPanel.Contains(location)
                || _gridPainter.ClientRectangle.Contains(location)) {

                if (_contextMenuNugget != null) {
                    constructCellsContextMenu();
                    customizeCellsContextMenu();
                }
            }
            else if (_horizontalHeadersPainter.HeaderPanel.Contains(location)
                || _verticalHeadersPainter.HeaderPanel.Contains(location)
                || _intersectionPainter.ClientRectangle.Contains(location)) {

                _isContextMenuOnHorizontalHeader = !_verticalHeadersPainter.HeaderPanel.Contains(location);

                constructHeadersContextMenu(isIntersection: _intersectionPainter.ClientRectangle.Contains(location));
                customizeHeadersContextMenu();
            }
        }
        /// <summary>
        /// The getter returns a new dictionary (empty when there is no storage or model), so
        /// callers can't change the listener's map. The inner lists are still shared. The setter
        /// ignores null, a missing storage or model, and a map with more commodities than the model
        /// has.
        /// </summary>
        protected IDictionary<string, IList<int>> DisplayedContracts {
            get {
                return CellStorage == null || Model == null
                       ? new Dictionary<string, IList<int>>()
                       : new Dictionary<string, IList<int>>(_activityListener.ConfiguredMonthIndices);
            }
            set {
                if (value != null && CellStorage != null && Model != null
                    && Model.CommoditySymbols.Length >= value.Count) {

                    SetMonthsFilter(value);
                }
            }
        }
        /// <summary>
        /// Reads false without storage. The setter relayouts and refreshes focus only on a real
        /// change, but it always recomputes the visible outrights. That call passes isSwapping so
        /// focus is not shifted.
        /// </summary>
        protected bool IsSwapped {
            get {
                return CellStorage == null ? false : CellStorage.IsSwapped;
            }
            set {
                if (CellStorage == null) {
                    return;
                }
                if (CellStorage.IsSwapped != value) {
                    CellStorage.IsSwapped = value;
                    UpdateLayout();
                    OnFocusedIndexChanged();
                }
                setNumberOfVisibleOutrights(isSwapping: true);
            }
        }
        protected internal GridPainter GridPainter => _gridPainter;
        protected internal HorizontalHeadersPainter HorizontalHeadersPainter => _horizontalHeadersPainter;
        protected internal VerticalHeadersPainter VerticalHeadersPainter => _verticalHeadersPainter;
        /// <summary>
        /// Changes only when the value differs. Applying it hides or shows the column-header
        /// outright cells, may move focus back to the grid, and relayouts.
        /// </summary>
        protected bool AreHorizontalOutrightsVisible {
            get {
                return _horizontalHeadersPainter.AreOutrightsVisible;
            }
            set {
                if (value != AreHorizontalOutrightsVisible) {
                    setHorizontalOutrightsVisibility(value);
                    adjustOnOutrightsVisibilityChanges();
                }
            }
        }
        protected bool AreVerticalOutrightsVisible {
            get {
                return _verticalHeadersPainter.AreOutrightsVisible;
            }
            set {
                if (value != AreVerticalOutrightsVisible) {
                    setVerticalOutrightsVisibility(value);
                    adjustOnOutrightsVisibilityChanges();
                }
            }
        }
        /// <summary>
        /// Width is the row-header width plus one cell width per preferred column, and height is
        /// worked out the same way with rows. For example, a header 80 wide, cells 60 wide and 5
        /// columns give 380.
        /// </summary>
        public override Size PreferredSize {
            get {
                int columnsNumber = _spreadMatrix.PreferencesTable.GetPreference<int>(PreferencesKey.NumberOfColumnsToDisplay);
                int rowsNumber = _spreadMatrix.PreferencesTable.GetPreference<int>(PreferencesKey.NumberOfRowsToDisplay);
                int viewWidth = _verticalHeadersPainter.Size.Width + _gridPainter.CellAreaSize.Width * columnsNumber;
                int viewHeight = _horizontalHeadersPainter.Size.Height + _gridPainter.CellAreaSize.Height * rowsNumber;
                return new Size(viewWidth, viewHeight);
            }
        }
        /// <summary>
        /// Detaches every event handler this class subscribed and disposes the items it created.
        /// Disposing without disposing=true only reaches the base.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                _intersectionPainter.Dispose();
                _symbolPaintingHelper.Dispose();
                UnsubscribeFromSpreadMatrix();
                unsubscribeFromSpreadMatrixPanel();
                unsubscribeFromSpreadMatrixStyle();
                disposeContextMenuItems();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// A single left click on the intersection pivots the table. When the intersection is
        /// hidden (intra-commodity storage), clicks there do nothing.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);

            if (!isHeadersIntersectionVisible()) {
                return;
            }
            if (_intersectionPainter.ClientRectangle.Contains(e.Location) && e.Button == MouseButtons.Left && e.Clicks == 1) {
                swapTable();
            }
        }
        /// <summary>
        /// IsSwapped is applied before the base handles the remaining keys. Outright visibility
        /// changes update the menu checks, the layout and the intersection text, which needs both
        /// show flags. Months need a model because Model.Contracts is read.
        /// </summary>
        protected override void ApplyPreferences(IList<PreferencesKey> keys) {
            if (keys.Contains(PreferencesKey.IsSwapped)) {
                IsSwapped = _spreadMatrix.PreferencesTable.GetPreference<bool>(PreferencesKey.IsSwapped);
            }
            base.ApplyPreferences(keys);

            if (keys.Contains(PreferencesKey.ShowHorizontalOutrights) || keys.Contains(PreferencesKey.ShowVerticalOutrights)) {
                updateOutrightsVisibilityMenuItems();
                adjustOnOutrightsVisibilityChanges();
                updateIntersection();
            }
            if (keys.Contains(PreferencesKey.Months) && Model != null) {
                applyMonthPreferences();
            }
        }
        /// <summary>
        /// With one commodity, symbol 0 is always used. Otherwise the XOR picks commodity 0 for the
        /// column headers when not pivoted and for the row headers when pivoted, and commodity 1
        /// for the other axis.
        /// </summary>
        protected override void OnManageSeriesDialogOpened() {
            string[] commoditySymbols = Model.CommoditySymbols;
            int symbolIndex = (commoditySymbols.Length == 1 || _isContextMenuOnHorizontalHeader ^ IsSwapped) ? 0 : 1;

            var columnPickerDialog = new DialogWrapper<ColumnPickerView>();
            columnPickerDialog.View.SetCommoditySeries(Model, commoditySymbols[symbolIndex], _activityListener.ConfiguredMonthIndices, CellStorage.GetContractFilterLimits(), _activityListener.Filter);
            columnPickerDialog.View.SelectedIndicesChanged += new EventHandler<SelectedIndicesChangedEventArgs>(columnPickerDialog_SelectedIndicesChanged);

            columnPickerDialog.ShowSizableDialog(_spreadMatrixPanel.TopLevelControl);
        }
        /// <summary>
        /// Stores the picked months as the Months preference, wrapped in Suspend/ResumeChanged like
        /// the other preference writes here. Focus is then reset because the cells it pointed at
        /// may be gone.
        /// </summary>
        protected void columnPickerDialog_SelectedIndicesChanged(object sender, SelectedIndicesChangedEventArgs e) {
            _spreadMatrix.PreferencesTable.SuspendChanged();
            _spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.Months, SerializationUtils.SerializeMonths(e.SelectedIndices, e.DataActivityFilter));
            _spreadMatrix.PreferencesTable.ResumeChanged(true);

            ResetFocusedPair();
        }
        /// <summary>
        /// A rollback skips this step, because DeserializeFromRollbackArchive restores the
        /// displayed months itself.
        /// </summary>
        protected override void OnInitializeFilters(ModelChangedEventArgs e) {
            base.OnInitializeFilters(e);
            if (Model != null && !e.IsRollback) {
                applyMonthPreferences();
            }
        }
        /// <summary>
        /// Only models with one or two commodity symbols get a real storage and an enabled Manage
        /// Series item. Any other model, or no model, gets a TableCellStorage with a null model.
        /// </summary>
        protected override void OnModelChanged(ModelChangedEventArgs e) {
            base.OnModelChanged(e);

            ITableStorage tableStorage = null;
            _manageSeriesToolStripMenuItem.Enabled = false;
            if (e.Model != null) {
                string[] commoditySymbols = e.Model.CommoditySymbols;
                QUAREVIAUtils.Verify(commoditySymbols != null && commoditySymbols.Length > 0, "Commodity symbols of Spread Matrix Model are null or empty");

                if (commoditySymbols.Length == 1 || commoditySymbols.Length == 2) {
                    tableStorage = new TableCellStorage(_nuggetFactory, e.Model);
                }

                if (tableStorage != null) {
                    bool isSwapped;
                    // Session, lock, pre-sample and default-expression changes keep the current
                    // pivot. Every other reason resets IsSwapped to its default value.
                    switch (e.Reason) {
                        case ModelChangeReason.SessionChanged:
                        case ModelChangeReason.LockChanged:
                        case ModelChangeReason.PreSampleChanged:
                        case ModelChangeReason.DefaultSpreadExpressionChanged:
                            /* No resetting of isSwapped is needed */
                            break;
                        default:
                            isSwapped = _spreadMatrix.PreferencesTable.GetDefaultValue<bool>(PreferencesKey.IsSwapped);
                            _spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.IsSwapped, isSwapped);
                            break;
                    }
                    _manageSeriesToolStripMenuItem.Enabled = true;
                }
            }

            if (tableStorage == null) {
                tableStorage = new TableCellStorage(_nuggetFactory, null);
            }

            // Setting CellStorage triggers OnCellStorageChanged, which hands the storage to every
            // painter.
            CellStorage = tableStorage;
            updateIntersection();
        }
        /// <summary>
        /// Maps the nugget's storage index to its painter and then to that painter's local index. A
        /// nugget that isn't in storage gives Rectangle.Empty.
        /// </summary>
        public override Rectangle GetNuggetBounds(INugget nugget) {
            if (!CellStorage.FindNugget(nugget, out GridIndex storageIndex)) {
                return Rectangle.Empty;
            }
            PainterBase painter = GetPainter(storageIndex.Column, storageIndex.Row);
            GridIndex displayedIndex = painter.TranslateToPainterIndex(storageIndex);
            return painter.GetNuggetBounds(displayedIndex);
        }
        /// <summary>
        /// Paints the background, then the grid, then the headers over it, then the intersection
        /// and scrollbar fillers, and selection and focus last so nothing covers them.
        /// </summary>
        public override bool Draw(PaintEventArgs e) {
            e.Graphics.FillRectangle(_spreadMatrix.Style.DrawingObjects.BackgroundBrush, e.ClipRectangle);

            _gridPainter.Paint(e);

            _horizontalHeadersPainter.Paint(e);
            // Feeds the width just measured by the column headers into the spread layout as its
            // minimum.
            _spreadNuggetStyle.LayoutManager.UpdateMinimumLayoutWidth(SpreadNuggetLayoutType.Spread, _horizontalHeadersPainter.PreferredHeaderWidth);

            _verticalHeadersPainter.Paint(e);

            if (isHeadersIntersectionVisible()) {
                _intersectionPainter.PaintContent(e);
            }
            paintScrollbarOffsets(e);

            DrawSelectionFocusingAndHighlighting(e);

            return base.Draw(e);
        }
        /// <summary>
        /// Slots with a null painter are skipped.
        /// </summary>
        protected override void PaintHighlighting(PaintEventArgs args) {
            foreach (PainterIndexPair highlightedCell in _highlightedCells) {
                highlightedCell.Painter?.PaintHighlighting(args, highlightedCell.Index);
            }
        }
        /// <summary>
        /// The grid is tested first. Points in the intersection or outside every painter return
        /// null.
        /// </summary>
        protected override PainterBase GetPainter(Point pointInClientArea) {
            if (_gridPainter.ClientRectangle.Contains(pointInClientArea)) {
                return _gridPainter;
            }
            if (_horizontalHeadersPainter.ClientRectangle.Contains(pointInClientArea)) {
                return _horizontalHeadersPainter;
            }
            if (_verticalHeadersPainter.ClientRectangle.Contains(pointInClientArea)) {
                return _verticalHeadersPainter;
            }
            return null;
        }
        protected override void InvalidateHighlightedCells() {
            foreach (PainterIndexPair pair in _highlightedCells) {
                InvalidateCell(pair.Painter, pair.Index);
            }
        }
        /// <summary>
        /// One wheel step scrolls by the height of one spread cell.
        /// </summary>
        protected override int MouseScrollValue => _gridPainter.CellAreaSize.Height;

        /// <summary>
        /// Writes the displayed months and then three booleans in a fixed order: IsSwapped,
        /// ShowHorizontalOutrights, ShowVerticalOutrights. DeserializeFromRollbackArchive reads
        /// them in the same order. A null archive writes nothing, not even base data.
        /// </summary>
        public override void SerializeToRollbackArchive(IBitWriter archive) {
            if (archive == null) {
                return;
            }
            SerializationUtils.SerializeStringToListOfInt32Dictionary(archive, DisplayedContracts);

            PreferencesTable preferences = _spreadMatrix.PreferencesTable;
            archive.WriteBool(preferences.GetPreference<bool>(PreferencesKey.IsSwapped));
            archive.WriteBool(preferences.GetPreference<bool>(PreferencesKey.ShowHorizontalOutrights));
            archive.WriteBool(preferences.GetPreference<bool>(PreferencesKey.ShowVerticalOutrights));

            base.SerializeToRollbackArchive(archive);
        }

        public override void DeserializeFromRollbackArchive(IBitReader archive, bool applySpreadExpression) {
            if (archive == null) {
                return;
            }
            // The months are restored before the preferences, so the outright settings are applied
            // to the restored month set.
            DisplayedContracts = SerializationUtils.DeserializeStringToListOfInt32Dictionary(archive);

            PreferencesTable preferences = _spreadMatrix.PreferencesTable;
            preferences.SuspendChanged();
            preferences.SetPreference(PreferencesKey.IsSwapped, archive.ReadBool());
            preferences.SetPreference(PreferencesKey.ShowHorizontalOutrights, archive.ReadBool());
            preferences.SetPreference(PreferencesKey.ShowVerticalOutrights, archive.ReadBool());
            preferences.ResumeChanged(true);

            base.DeserializeFromRollbackArchive(archive, applySpreadExpression);
        }
        protected override PainterBase[] Painters => new PainterBase[]{_gridPainter, _verticalHeadersPainter, _horizontalHeadersPainter};
        /// <summary>
        /// Each painter stretches from its location to the far edge of the view, clamped at 0 so a
        /// small view never yields a negative size.
        /// </summary>
        protected override void AdjustPaintersSize(Size size) {
            _horizontalHeadersPainter.Size = new Size(Math.Max(size.Width - _horizontalHeadersPainter.Location.X, 0), _horizontalHeadersPainter.Size.Height);
            _verticalHeadersPainter.Size = new Size(_verticalHeadersPainter.Size.Width, Math.Max(size.Height - _verticalHeadersPainter.Location.Y, 0));
            _gridPainter.Size = new Size(Math.Max(size.Width - _gridPainter.Location.X, 0), Math.Max(size.Height - _gridPainter.Location.Y, 0));
        }
        /// <summary>
        /// Header cell sizes are set and the headers resized before their sizes are read into
        /// headersOffset. Each following painter starts one GridBorderWidth before the previous one
        /// ends so they share borders. For example, an intersection 100x40 with a border of 1 puts
        /// the grid at (99,39).
        /// </summary>
        protected override void AdjustPaintersLocation() {
            _horizontalHeadersPainter.CellSize = GetCellSize(SpreadNuggetLayoutType.HorizontalOutright);
            _verticalHeadersPainter.CellSize = GetCellSize(SpreadNuggetLayoutType.VerticalOutright);
            _horizontalHeadersPainter.UpdatePainterSize();
            _verticalHeadersPainter.UpdatePainterSize();

            Point location = new Point(0, 0);
            Size headersOffset = new Size(_verticalHeadersPainter.Size.Width, _horizontalHeadersPainter.Size.Height);

            _intersectionPainter.HeadersOffset = headersOffset;
            _intersectionPainter.Location = location;
            _intersectionPainter.CellSize = GetCellSize(SpreadNuggetLayoutType.HorizontalOutright);

            // When the intersection is hidden (intra-commodity), the column headers start at the
            // left edge.
            int horizontalHeaderX = isHeadersIntersectionVisible() ? _intersectionPainter.ClientRectangle.Width - _spreadMatrix.Style.GridBorderWidth : 0;
            location = new Point(horizontalHeaderX, 0);
            _horizontalHeadersPainter.Location = location;

            location = new Point(0, _intersectionPainter.ClientRectangle.Height - _spreadMatrix.Style.GridBorderWidth);
            _verticalHeadersPainter.Location = location;

            location = new Point(_intersectionPainter.ClientRectangle.Width - _spreadMatrix.Style.GridBorderWidth, _intersectionPainter.ClientRectangle.Height - _spreadMatrix.Style.GridBorderWidth);
            _gridPainter.Location = location;
            _gridPainter.CellSize = GetCellSize(SpreadNuggetLayoutType.Spread);
        }
        /// <summary>
        /// IsSwapped is re-read from the preferences because a new storage starts with its own
        /// flag.
        /// </summary>
        protected override void OnCellStorageChanged() {
            _horizontalHeadersPainter.SetStorage(CellStorage);
            _verticalHeadersPainter.SetStorage(CellStorage);
            _gridPainter.SetStorage(CellStorage);
            IsSwapped = _spreadMatrix.PreferencesTable.GetPreference<bool>(PreferencesKey.IsSwapped);
            _spreadNuggetStyle.IsIntraCommodity = CellStorage != null && CellStorage.IsIntraCommodityStorage;
            base.OnCellStorageChanged();
        }
        /// <summary>
        /// After the filter changes, the row and column count preferences are rewritten to match
        /// the new month counts.
        /// </summary>
        protected override void SetMonthsFilter(IDictionary<string, IList<int>> monthsFilter, DataActivityFilters dataActivityFilter) {
            base.SetMonthsFilter(monthsFilter, dataActivityFilter);
            updateNumberOfColumnsAndRowsPreference();
        }
        /// <summary>
        /// Base tooltips take priority. Otherwise, in the intersection while a QFormula is active,
        /// the model's custom description is shown left-aligned, and the method returns false if no
        /// description was created.
        /// </summary>
        protected override bool ConfigureToolTip(ToolTipPopupEventArgs e) {
            if (!base.ConfigureToolTip(e)) {
                bool isInFormulaBreadcrumbArea = _intersectionPainter.ClientRectangle.Contains(e.MouseLocation);
                ISpreadMatrixModel localModel = Model;
                if (localModel != null && isInFormulaBreadcrumbArea && localModel.SpreadExpressionInfo.IsQFormula) {
                    string description;
                    bool toPresentTooltip = localModel.CreateDescription(out description, InstrumentDescriptionType.Custom);
                    if (toPresentTooltip) {
                        e.Text = description;
                        e.HorizontalAlignment = HorizontalAlignment.Left;
                    }
                    return toPresentTooltip;
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Header painters keep the base row or column and use their own minimum for the other
        /// axis. For example, a base of (3,2) focuses (0,2) in the row headers when their minimum
        /// column is 0.
        /// </summary>
        protected override GridIndex GetPreferableIndexToFocus(PainterBase painter) {
            if (painter == _verticalHeadersPainter) {
                return new GridIndex(_verticalHeadersPainter.MinimumIndex.Column, _baseIndex.Row);
            }
            if (painter == _horizontalHeadersPainter) {
                return new GridIndex(_baseIndex.Column, _horizontalHeadersPainter.MinimumIndex.Row);
            }
            return _baseIndex;
        }
        /// <summary>
        /// The grid copies the whole index. Column headers update only the column and row headers
        /// only the row, so moving back to the grid lands in the matching line.
        /// </summary>
        private void adjustBaseIndex(PainterIndexPair pair) {
            if (pair.Painter == _gridPainter) {
                _baseIndex = pair.Index;
            }
            else if (pair.Painter == _horizontalHeadersPainter) {
                _baseIndex.Column = pair.Index.Column;
            }
            else if (pair.Painter == _verticalHeadersPainter) {
                _baseIndex.Row = pair.Index.Row;
            }
        }
        protected override void InvalidateSelectedCell(GridIndex storageIndex) {
            if (GetDisplayedIndex(storageIndex, out PainterBase painter, out GridIndex displayedIndex)) {
                InvalidateCell(painter, displayedIndex);
            }
        }
        /// <summary>
        /// Row 0 belongs to the column headers, the corner (0,0) included. Column 0 belongs to the
        /// row headers, and everything else to the grid.
        /// </summary>
        protected override PainterBase GetPainter(int storageColumn, int storageRow) {
            if (storageRow == 0) {
                return _horizontalHeadersPainter;
            }
            if (storageColumn == 0) {
                return _verticalHeadersPainter;
            }
            return _gridPainter;
        }
        protected override void OnFocusedIndexChanged() {
            adjustBaseIndex(_focusedPair);
            base.OnFocusedIndexChanged();
        }
        /// <summary>
        /// All three slots are cleared first so that stale highlights vanish when the hover leaves
        /// the view.
        /// </summary>
        protected override void OnHoveredIndexChanged() {
            foreach (PainterIndexPair highlightedCell in _highlightedCells) {
                highlightedCell.Index = PainterBase.InvalidIndex;
                highlightedCell.Painter = null;
            }
            if (!_hoveredPair.IsValid) {
                return;
            }
            PainterIndexPair hoveredCell = _highlightedCells[0];
            hoveredCell.Painter = _hoveredPair.Painter;
            hoveredCell.Index = _hoveredPair.Index;

            var spreadNugget = _hoveredPair.Painter.GetNugget(_hoveredPair.Index) as ISpreadNugget;
            // Header and dependent-cell highlights are added only for an enabled outright nugget
            // in the grid. For any other hover, only the hovered cell is highlighted.
            if (_hoveredPair.Painter != _gridPainter || spreadNugget == null || spreadNugget.IsDisabled || spreadNugget.TradingEntity.Type != TradingEntityType.Outright) {
                return;
            }
            GridIndex hoveredIndex = _hoveredPair.Index;
            // When the intersection is hidden, column-header indices are one greater than the grid
            // column.
            int columnOffset = isHeadersIntersectionVisible() ? 0 : 1;
            // When a dependent outright exists, only the header on its side is highlighted,
            // together with that dependent cell. Otherwise both the column and row headers of the
            // hovered cell are highlighted.
            if (_gridPainter.GetDependentOutright(hoveredIndex, out GridIndex dependentIndex, out bool isHorizontal)) {
                PainterIndexPair headerCell = _highlightedCells[1];
                if (isHorizontal) {
                    headerCell.Painter = _horizontalHeadersPainter;
                    headerCell.Index = new GridIndex(hoveredIndex.Column + columnOffset, 0);
                }
                else {
                    headerCell.Painter = _verticalHeadersPainter;
                    headerCell.Index = new GridIndex(0, hoveredIndex.Row);
                }
                PainterIndexPair dependentCell = _highlightedCells[2];
                dependentCell.Painter = _gridPainter;
                dependentCell.Index = dependentIndex;
                return;
            }
            PainterIndexPair columnHeaderCell = _highlightedCells[1];
            columnHeaderCell.Painter = _horizontalHeadersPainter;
            columnHeaderCell.Index = new GridIndex(hoveredIndex.Column + columnOffset, 0);
            PainterIndexPair rowHeaderCell = _highlightedCells[2];
            rowHeaderCell.Painter = _verticalHeadersPainter;
            rowHeaderCell.Index = new GridIndex(0, hoveredIndex.Row);
        }
        /// <summary>
        /// The minimum holds the intersection plus one spread cell and a border, plus any visible
        /// scrollbar. For example, an intersection of 100x40, a 60x20 cell and a border of 1 give
        /// 161x61 before scrollbars.
        /// </summary>
        protected override void UpdateMinimumSize() {
            Size minimumSize = _intersectionPainter.ClientRectangle.Size;
            Size cellSize = GetCellSize(SpreadNuggetLayoutType.Spread);
            minimumSize.Width += cellSize.Width + _spreadMatrix.Style.GridBorderWidth;
            minimumSize.Height += cellSize.Height + _spreadMatrix.Style.GridBorderWidth;
            if (_spreadMatrixPanel.HScrollBar.Visible) {
                minimumSize.Height += _spreadMatrixPanel.HScrollBar.Height;
            }
            if (_spreadMatrixPanel.VScrollBar.Visible) {
                minimumSize.Width += _spreadMatrixPanel.VScrollBar.Width;
            }
            _spreadMatrixPanel.MinimumSize = minimumSize;
        }
        /// <summary>
        /// Uses the default column and row counts, capped at the contract count. A lone commodity
        /// needs one more month than min(columns, rows); with 5, 4 and 12 contracts that gives 5.
        /// With two commodities, commodity 0 gets the columns and the other the rows.
        /// </summary>
        protected override int CalculateInitialCountOfDisplayedContracts(int commodityIndex, int commodityCount, int totalContractCount) {
            int columnsNumber = _spreadMatrix.PreferencesTable.GetDefaultValue<int>(PreferencesKey.NumberOfColumnsToDisplay);
            int rowsNumber = _spreadMatrix.PreferencesTable.GetDefaultValue<int>(PreferencesKey.NumberOfRowsToDisplay);
            if (commodityIndex != 0) {
                return Math.Min(rowsNumber, totalContractCount);
            }
            if (commodityCount == 1) {
                return Math.Min(Math.Min(columnsNumber, rowsNumber) + 1, totalContractCount);
            }
            return Math.Min(columnsNumber, totalContractCount);
        }
        /// <summary>
        /// The breadcrumb text appears only for a QFormula with both outright strips shown. In
        /// every other case the text is cleared.
        /// </summary>
        private void updateIntersection() {
            string text = string.Empty;
            ISpreadMatrixModel localModel = Model;
            if (localModel != null
                && localModel.SpreadExpressionInfo.IsQFormula
                && _spreadMatrix.PreferencesTable.GetPreference<bool>(PreferencesKey.ShowVerticalOutrights)
                && _spreadMatrix.PreferencesTable.GetPreference<bool>(PreferencesKey.ShowHorizontalOutrights)
                && localModel.CreateDescription(out string description, InstrumentDescriptionType.Breadcrumb)) {

                text = description;
            }
            _intersectionPainter.Text = text;
        }
        private void subscribeToSpreadMatrixPanel() {
            _spreadMatrixPanel.HScrollBar.ValueChanged += spreadMatrixPanel_HScrollBarValueChanged;
            _spreadMatrixPanel.VScrollBar.ValueChanged += spreadMatrixPanel_VScrollBarValueChanged;
        }
        private void unsubscribeFromSpreadMatrixPanel() {
            _spreadMatrixPanel.HScrollBar.ValueChanged -= spreadMatrixPanel_HScrollBarValueChanged;
            _spreadMatrixPanel.VScrollBar.ValueChanged -= spreadMatrixPanel_VScrollBarValueChanged;
        }
        private void subscribeToSpreadMatrixStyle() {
            _spreadMatrix.Style.Changed += spreadMatrixStyle_Changed;
        }
        private void unsubscribeFromSpreadMatrixStyle() {
            _spreadMatrix.Style.Changed -= spreadMatrixStyle_Changed;
        }
        /// <summary>
        /// Reconfigures the header symbols from the new style, drops the cached layouts and nugget
        /// visibility, and repaints the whole panel.
        /// </summary>
        private void spreadMatrixStyle_Changed(object sender, EventArgs e) {
            _symbolPaintingHelper.Configure(_spreadMatrix.Style.HeaderFontData, _spreadMatrix.Style.HeaderTextColor, _spreadMatrix.Style.ContractSuffixColor);
            _spreadNuggetStyle.LayoutManager.Reset();
            ResetNuggetsVisibility();
            _spreadMatrixPanel.Invalidate();
        }
        /// <summary>
        /// Flips IsSwapped and exchanges the two outright visibility flags so each strip's setting
        /// follows its axis. The writes are batched, so the layout updates once on resume.
        /// </summary>
        private void swapTable() {
            if (CellStorage == null) {
                return;
            }
            PreferencesTable preferences = _spreadMatrix.PreferencesTable;
            preferences.SuspendChanged();
            bool isSwapped = preferences.GetPreference<bool>(PreferencesKey.IsSwapped);
            preferences.SetPreference(PreferencesKey.IsSwapped, !isSwapped);
            bool showVerticalOutrights = preferences.GetPreference<bool>(PreferencesKey.ShowVerticalOutrights);
            bool showHorizontalOutrights = preferences.GetPreference<bool>(PreferencesKey.ShowHorizontalOutrights);
            preferences.SetPreference(PreferencesKey.ShowHorizontalOutrights, showVerticalOutrights);
            preferences.SetPreference(PreferencesKey.ShowVerticalOutrights, showHorizontalOutrights);
            preferences.ResumeChanged(true);
        }
        /// <summary>
        /// True when there is no storage or the storage spans two commodities.
        /// </summary>
        private bool isHeadersIntersectionVisible() {
            return CellStorage == null || !CellStorage.IsIntraCommodityStorage;
        }
        /// <summary>
        /// Decodes the stored months, completes them with initial defaults, trims them to the
        /// model's contracts, and applies them. Callers make sure Model is not null.
        /// </summary>
        private void applyMonthPreferences() {
            IDictionary<string, IList<int>> monthsFilter = SerializationUtils.DeserializeMonths(_spreadMatrix.PreferencesTable.GetPreference<byte[]>(PreferencesKey.Months), out DataActivityFilters dataActivityFilter);
            monthsFilter = ConstructInitialMonthFilter(monthsFilter);
            monthsFilter = FitFilter(monthsFilter, Model.Contracts);
            SetMonthsFilter(monthsFilter, dataActivityFilter);
        }
        /// <summary>
        /// A lone commodity uses its month count minus one for both axes, so 6 months give a 5x5
        /// grid. With two commodities, columns come from the first symbol's months and rows from
        /// the second's.
        /// </summary>
        private void updateNumberOfColumnsAndRowsPreference() {
            string[] commoditySymbols = Model.CommoditySymbols;
            int commodityCount = Math.Min(commoditySymbols.Length, 2);
            IList<int> monthIndices = _activityListener.ConfiguredMonthIndices[commoditySymbols[0]];
            if (commodityCount == 1) {
                _spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.NumberOfColumnsToDisplay, monthIndices.Count - 1);
                _spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.NumberOfRowsToDisplay, monthIndices.Count - 1);
                return;
            }
            _spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.NumberOfColumnsToDisplay, monthIndices.Count);
            monthIndices = _activityListener.ConfiguredMonthIndices[commoditySymbols[1]];
            _spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.NumberOfRowsToDisplay, monthIndices.Count);
        }
        private void updateOutrightsVisibilityMenuItems() {
            PreferencesTable preferences = _spreadMatrix.PreferencesTable;
            bool showHorizontalOutrights = preferences.GetPreference<bool>(PreferencesKey.ShowHorizontalOutrights);
            bool showVerticalOutrights = preferences.GetPreference<bool>(PreferencesKey.ShowVerticalOutrights);
            _rowsAndColumnsToolStripMenuItem.Checked = showHorizontalOutrights && showVerticalOutrights;
            _columnHeadersToolStripMenuItem.Checked = showHorizontalOutrights;
            _rowHeadersToolStripMenuItem.Checked = showVerticalOutrights;
        }
        /// <summary>
        /// Finds which header month the clicked cell stands for. Row 0 or a cell just below the
        /// diagonal (row = column+1) gives the column month, and column 0 or column = row+1 gives
        /// the row month, with (0,0) counting as row month 1. For example, (3,0) gives column month
        /// 3, (0,4) gives row month 4, and (2,5) gives none, so nothing happens. The first argument
        /// is true exactly when the column side was used.
        /// </summary>
        private void removeMonthToolStripMenuItem_Click(object sender, EventArgs e) {
            int row = _contextMenuNuggetStorageIndex.Row;
            int column = _contextMenuNuggetStorageIndex.Column;
            int columnMonthIndex = (row == 0 || row == column + 1) ? column : 0;
            int rowMonthIndex = (column == 0 || column == row + 1) ? ((column == 0 && row == 0) ? 1 : row) : 0;
            int monthIndex = columnMonthIndex == 0 ? rowMonthIndex : columnMonthIndex;
            if (monthIndex == 0 || !CellStorage.GetAxisMonth(rowMonthIndex == 0, monthIndex, out string commoditySymbol, out int month)) {
                return;
            }
            _activityListener.RemoveMonth(commoditySymbol, month);
        }
        private void createQFormulaToolStripMenuItem_Click(object sender, EventArgs e) {
            _spreadMatrix.CreateQFormula();
        }
        private void editQFormulaToolStripMenuItem_Click(object sender, EventArgs e) {
            _spreadMatrix.EditQFormula();
        }
        private void copyFormulaToolStripMenuItem_Click(object sender, EventArgs e) {
            ISpreadMatrixModel localModel = Model;
            if (localModel != null) {
                Clipboard.SetDataObject(localModel.SpreadExpressionInfo.LongSpreadExpression);
            }
        }
        /// <summary>
        /// Both flags become the opposite of the combined check. A partly shown state (one strip
        /// on) is switched off entirely.
        /// </summary>
        private void rowsAndColumnsToolStripMenuItem_Click(object sender, EventArgs e) {
            bool areOutrightsVisible = !_rowsAndColumnsToolStripMenuItem.Checked;
            _spreadMatrix.PreferencesTable.SuspendChanged();
            _spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.ShowVerticalOutrights, areOutrightsVisible);
            _spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.ShowHorizontalOutrights, areOutrightsVisible);
            _spreadMatrix.PreferencesTable.ResumeChanged(true);
        }
        private void rowHeadersToolStripMenuItem_Click(object sender, EventArgs e) {
            bool areOutrightsVisible = !_rowHeadersToolStripMenuItem.Checked;
            _spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.ShowVerticalOutrights, areOutrightsVisible);
        }
        private void columnHeadersToolStripMenuItem_Click(object sender, EventArgs e) {
            bool areOutrightsVisible = !_columnHeadersToolStripMenuItem.Checked;
            _spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.ShowHorizontalOutrights, areOutrightsVisible);
        }
        private void swapToolStripMenuItem_Click(object sender, EventArgs e) {
            swapTable();
        }
        /// <summary>
        /// Refreshing focus after relayout re-runs adjustBaseIndex with the possibly moved focus.
        /// </summary>
        private void adjustOnOutrightsVisibilityChanges() {
            UpdateLayout();
            OnFocusedIndexChanged();
        }
        private void setHorizontalOutrightsVisibility(bool areHorizontalVisible) {
            _horizontalHeadersPainter.AreOutrightsVisible = areHorizontalVisible;
            _intersectionPainter.AreHorizontalOutrightsVisible = areHorizontalVisible;
            verifyPainterStillAbleToContainFocus(_horizontalHeadersPainter);
        }
        private void setVerticalOutrightsVisibility(bool areVerticalVisible) {
            _intersectionPainter.AreVerticalOutrightsVisible = areVerticalVisible;
            _verticalHeadersPainter.AreOutrightsVisible = areVerticalVisible;
            verifyPainterStillAbleToContainFocus(_verticalHeadersPainter);
        }
        /// <summary>
        /// Once hidden outrights leave a header unable to take focus, focus moves to the grid at
        /// the base index so it never stays in a painter that can't hold it.
        /// </summary>
        private void verifyPainterStillAbleToContainFocus(PainterBase painter) {
            if (_focusedPair.Painter == painter && !painter.TabStop) {
                _currentTabIndex = _tabStops.IndexOf(_gridPainter);
                _focusedPair = new PainterIndexPair(_tabStops[_currentTabIndex], GetPreferableIndexToFocus(_gridPainter));
            }
        }
        private void initializeContextMenuItems()   {
            _removeMonthToolStripMenuItem = InitializeContextMenuItem("Remove this Month", true);
            _removeMonthToolStripMenuItem.Click += removeMonthToolStripMenuItem_Click;

            _columnHeadersToolStripMenuItem = InitializeContextMenuItem("Column headers", true);
            _columnHeadersToolStripMenuItem.Checked = false;
            _columnHeadersToolStripMenuItem.Click += columnHeadersToolStripMenuItem_Click;

            _rowHeadersToolStripMenuItem = InitializeContextMenuItem("Row headers", true);
            _rowHeadersToolStripMenuItem.Checked = false;
            _rowHeadersToolStripMenuItem.Click += rowHeadersToolStripMenuItem_Click;

            // The doubled ampersand shows a literal & instead of marking a mnemonic key.
            _rowsAndColumnsToolStripMenuItem = InitializeContextMenuItem("Row && Column headers", true);
            _rowsAndColumnsToolStripMenuItem.Checked = true;
            _rowsAndColumnsToolStripMenuItem.Click += rowsAndColumnsToolStripMenuItem_Click;

            _manageOutrightsToolStripMenuItem = InitializeContextMenuItem("Show quote cells for", true);
            _manageOutrightsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {_columnHeadersToolStripMenuItem, _rowHeadersToolStripMenuItem, _rowsAndColumnsToolStripMenuItem});

            _copyFormulaToolStripMenuItem = InitializeContextMenuItem("Copy Formula", true);
            _copyFormulaToolStripMenuItem.Click += copyFormulaToolStripMenuItem_Click;

            _createQFormulaToolStripMenuItem = InitializeContextMenuItem("Create QFormula", true);
            _createQFormulaToolStripMenuItem.Click += createQFormulaToolStripMenuItem_Click;

            _swapToolStripMenuItem = InitializeContextMenuItem("Pivot Grid", true);
            _swapToolStripMenuItem.Click += swapToolStripMenuItem_Click;

            _editQFormulaToolStripMenuItem = InitializeContextMenuItem("Edit QFormula...", true);
            _editQFormulaToolStripMenuItem.Click += editQFormulaToolStripMenuItem_Click;
        }
        private void disposeContextMenuItems() {
            // Each handler is detached before its item is disposed.
            _removeMonthToolStripMenuItem.Click -= removeMonthToolStripMenuItem_Click;
            _removeMonthToolStripMenuItem.Dispose();

            // clear submenu items and free resources
            _manageOutrightsToolStripMenuItem.DropDownItems.Clear();
            _manageOutrightsToolStripMenuItem.Dispose();

            _columnHeadersToolStripMenuItem.Click -= columnHeadersToolStripMenuItem_Click;
            _columnHeadersToolStripMenuItem.Dispose();

            _rowHeadersToolStripMenuItem.Click -= rowHeadersToolStripMenuItem_Click;
            _rowHeadersToolStripMenuItem.Dispose();

            _rowsAndColumnsToolStripMenuItem.Click -= rowsAndColumnsToolStripMenuItem_Click;
            _rowsAndColumnsToolStripMenuItem.Dispose();

            _copyFormulaToolStripMenuItem.Click -= copyFormulaToolStripMenuItem_Click;
            _copyFormulaToolStripMenuItem.Dispose();

            _createQFormulaToolStripMenuItem.Click -= createQFormulaToolStripMenuItem_Click;
            _createQFormulaToolStripMenuItem.Dispose();

            _createQFormulaToolStripMenuItem.Click -= createQFormulaToolStripMenuItem_Click;

            _swapToolStripMenuItem.Click -= swapToolStripMenuItem_Click;
            _swapToolStripMenuItem.Dispose();

            _editQFormulaToolStripMenuItem.Click -= editQFormulaToolStripMenuItem_Click;
            _editQFormulaToolStripMenuItem.Dispose();
        }
        /// <summary>
        /// The strip is rebuilt from reused item instances on every open. Outright nuggets get only
        /// the trading items. Pivot and formula items are listed here only when the intersection is
        /// hidden, and Remove Month is listed only for spread nuggets.
        /// </summary>
        private void constructCellsContextMenu() {
            _contextMenuStrip.SuspendLayout();
            _contextMenuStrip.Items.Clear();
            addMenuItem(_preferencesToolStripMenuItem);

            var spreadNugget = _contextMenuNugget as ISpreadNugget;
            if (spreadNugget == null || spreadNugget.TradingEntity.Type != TradingEntityType.Outright) {

                addMenuItem(new ToolStripSeparator());
                if (!isHeadersIntersectionVisible()) {
                    addMenuItem(_swapToolStripMenuItem);
                    addMenuItem(new ToolStripSeparator());
                    addMenuItem(_copyFormulaToolStripMenuItem);
                    addMenuItem(_createQFormulaToolStripMenuItem);
                    addMenuItem(new ToolStripSeparator());
                }
                if (spreadNugget != null && spreadNugget.TradingEntity.Type == TradingEntityType.Spread) {
                    addMenuItem(_removeMonthToolStripMenuItem);
                }
                addMenuItem(_manageSeriesToolStripMenuItem);
                addMenuItem(new ToolStripSeparator());
                addMenuItem(_manageOutrightsToolStripMenuItem);
            }

            addMenuItem(new ToolStripSeparator());
            addMenuItem(_copyToolStripMenuItem);
            addMenuItem(new ToolStripSeparator());
            addMenuItem(_deactivateToolStripMenuItem);
            addMenuItem(new ToolStripSeparator());
            addMenuItem(_chartToolStripMenuItem);
            addMenuItem(new ToolStripSeparator());
            addMenuItem(_placeOrderToolStripMenuItem);

            if (ToAddCancelOrdersContextMenu()) {
                addMenuItem(_cancelOrdersToolStripMenuItem);
            }

            _contextMenuStrip.ResumeLayout(true);
            fixDefectInMeasuringOfLastMenuItemWidth();
        }
        /// <summary>
        /// Header menus always list Remove Month and Manage Series. customizeHeadersContextMenu
        /// then decides whether Remove Month is enabled. Formula items are added only for the
        /// intersection.
        /// </summary>
        private void constructHeadersContextMenu(bool isIntersection) {
            _contextMenuStrip.SuspendLayout();
            _contextMenuStrip.Items.Clear();
            addMenuItem(_preferencesToolStripMenuItem);
            if (!isHeadersIntersectionVisible()) {
                addMenuItem(new ToolStripSeparator());
                addMenuItem(_swapToolStripMenuItem);
            }
            if (isIntersection) {
                addMenuItem(new ToolStripSeparator());
                addMenuItem(_copyFormulaToolStripMenuItem);
                addMenuItem(_createQFormulaToolStripMenuItem);
                addMenuItem(_editQFormulaToolStripMenuItem);
            }

            addMenuItem(new ToolStripSeparator());
            addMenuItem(_removeMonthToolStripMenuItem);
            addMenuItem(_manageSeriesToolStripMenuItem);

            addMenuItem(new ToolStripSeparator());
            addMenuItem(_manageOutrightsToolStripMenuItem);

            addMenuItem(new ToolStripSeparator());
            addMenuItem(_chartToolStripMenuItem);

            addMenuItem(new ToolStripSeparator());
            addMenuItem(_placeOrderToolStripMenuItem);

            _contextMenuStrip.ResumeLayout(true);
            fixDefectInMeasuringOfLastMenuItemWidth();
        }
        /// <summary>
        /// Adding and removing a throwaway separator inside another suspend/resume pair forces one
        /// more layout pass after the real items are in place.
        /// </summary>
        private void fixDefectInMeasuringOfLastMenuItemWidth() {
            _contextMenuStrip.SuspendLayout();
            var separator = new ToolStripSeparator();
            _contextMenuStrip.Items.Add(separator);
            _contextMenuStrip.Items.Remove(separator);
            _contextMenuStrip.ResumeLayout(true);
        }
        /// <summary>
        /// Null items are skipped so that inherited items which were never created leave no gap.
        /// </summary>
        private void addMenuItem(ToolStripItem item) {
            if (item == null) {
                return;
            }
            _contextMenuStrip.Items.Add(item);
        }
        private void customizeHeadersContextMenu() {
            CustomizeCommonMenuItems();
            var isSpreadNugget = _contextMenuNugget is ISpreadNugget;

            // A click in column 0 (row headers) checks CanRemoveRow, and a click in row 0 checks
            // CanRemoveColumn. The corner falls under column 0.
            var isColumnHeader = _contextMenuNuggetStorageIndex.Column == 0;
            var canRemoveMonth = false;
            if (isColumnHeader) {
                canRemoveMonth = CellStorage.CanRemoveRow;
            }
            else if (_contextMenuNuggetStorageIndex.Row == 0) {
                canRemoveMonth = CellStorage.CanRemoveColumn;
            }
            _removeMonthToolStripMenuItem.Enabled = isSpreadNugget && canRemoveMonth;

            ISpreadMatrixModel localModel = Model;
            // A null model leaves isQFormulaActive false, and the && short-circuits so localModel
            // is never dereferenced. Create is shown for a proposed expression that isn't a
            // QFormula yet, and Edit for an existing QFormula.
            bool isQFormulaActive = localModel == null ? false : !string.IsNullOrEmpty(localModel.SpreadExpressionInfo.ProposedExpression);
            _createQFormulaToolStripMenuItem.Visible = isQFormulaActive && !localModel.SpreadExpressionInfo.IsQFormula;

            _editQFormulaToolStripMenuItem.Visible = isQFormulaActive && localModel.SpreadExpressionInfo.IsQFormula;
            _copyFormulaToolStripMenuItem.Enabled = isQFormulaActive;

        }
        private void customizeCellsContextMenu() {
            CustomizeCommonMenuItems();

            var spreadNugget = _contextMenuNugget as ISpreadNugget;
            if (spreadNugget != null && spreadNugget.TradingEntity.Type == TradingEntityType.Spread) {
                bool canRemoveMonth = false;
                int row = _contextMenuNuggetStorageIndex.Row;
                int column = _contextMenuNuggetStorageIndex.Column;
                // Uses the same row/column rule as removeMonthToolStripMenuItem_Click, so the
                // enabled state matches what the click would remove.
                if (column == 0 || row == column + 1) {
                    canRemoveMonth = CellStorage.CanRemoveRow;
                }
                else if (row == 0 || column == row + 1) {
                    canRemoveMonth = CellStorage.CanRemoveColumn;
                }
                _removeMonthToolStripMenuItem.Enabled = canRemoveMonth;
            }
        }
        /// <summary>
        /// Outlines each filler rectangle when its scrollbar is visible and the rectangle meets the
        /// clip. Width and height are reduced by 1 because DrawRectangle covers one pixel more than
        /// its size.
        /// </summary>
        private void paintScrollbarOffsets(PaintEventArgs args) {
            if (_spreadMatrixPanel.VScrollBar.Visible) {
                if (!Rectangle.Intersect(_verticalScrollbarOffsetElement, args.ClipRectangle).IsEmpty) {
                    Rectangle borderRectangle = new Rectangle(
                        _verticalScrollbarOffsetElement.X,
                        _verticalScrollbarOffsetElement.Y,
                        _verticalScrollbarOffsetElement.Width - 1,
                        _verticalScrollbarOffsetElement.Height - 1
                    );
                    args.Graphics.DrawRectangle(_spreadMatrix.Style.DrawingObjects.GridLinePen, borderRectangle);
                }
            }
            if (_spreadMatrixPanel.HScrollBar.Visible) {
                if (!Rectangle.Intersect(_horizontalScrollbarOffsetElement, args.ClipRectangle).IsEmpty) {
                    Rectangle borderRectangle = new Rectangle(
                        _horizontalScrollbarOffsetElement.X,
                        _horizontalScrollbarOffsetElement.Y,
                        _horizontalScrollbarOffsetElement.Width - 1,
                        _horizontalScrollbarOffsetElement.Height - 1
                     );
                    args.Graphics.DrawRectangle(_spreadMatrix.Style.DrawingObjects.GridLinePen, borderRectangle);
                }
            }
        }
        /// <summary>
        /// The grid and column headers scroll together. When pivoted, the outright count follows
        /// horizontal scrolling, so the row headers are repainted as well.
        /// </summary>
        private void spreadMatrixPanel_HScrollBarValueChanged(object sender, EventArgs e) {
            _horizontalHeadersPainter.HorizontalPaintingOffset = _spreadMatrixPanel.HScrollBar.Value;
            _gridPainter.HorizontalPaintingOffset = _spreadMatrixPanel.HScrollBar.Value;
            setNumberOfVisibleOutrights(isSwapping: false);
            Rectangle rectangle = Rectangle.Union(_gridPainter.ClientRectangle, _horizontalHeadersPainter.ClientRectangle);
            if (IsSwapped) {
                rectangle = Rectangle.Union(rectangle, _verticalHeadersPainter.ClientRectangle);
            }
            _gridPainter.ResetNuggetsVisibility();
            _horizontalHeadersPainter.ResetNuggetsVisibility();
            _spreadMatrixPanel.Invalidate(rectangle);
            OnDocumentChanged();
        }
        /// <summary>
        /// Mirrors the horizontal handler. When not pivoted, the column headers are repainted
        /// because they hold the outrights whose count depends on the vertical offset.
        /// </summary>
        private void spreadMatrixPanel_VScrollBarValueChanged(object sender, EventArgs e) {
            _gridPainter.VerticalPaintingOffset = _spreadMatrixPanel.VScrollBar.Value;
            _verticalHeadersPainter.VerticalPaintingOffset = _spreadMatrixPanel.VScrollBar.Value;
            setNumberOfVisibleOutrights(isSwapping: false);
            Rectangle rectangle = Rectangle.Union(_gridPainter.ClientRectangle, _verticalHeadersPainter.ClientRectangle);
            if (!IsSwapped) {
                rectangle = Rectangle.Union(rectangle, _horizontalHeadersPainter.ClientRectangle);
            }
            _gridPainter.ResetNuggetsVisibility();
            _verticalHeadersPainter.ResetNuggetsVisibility();
            _spreadMatrixPanel.Invalidate(rectangle);
            OnDocumentChanged();
        }
        /// <summary>
        /// A count of -1 (outrights not diagonal) makes the focus and selection steps no-ops, but
        /// the count is still stored. When pivoting, focus is left alone and only the selection is
        /// remapped.
        /// </summary>
        private void setNumberOfVisibleOutrights(bool isSwapping) {
            int numberOfOutrights = getVisibleOutrightsNumber();
            if (!isSwapping) {
                adjustFocusForOutright(numberOfOutrights);
            }
            IList<GridIndex> alternateSelectedCells;
            bool toSetNewSelection = adjustSelectionForOutrights(numberOfOutrights, out alternateSelectedCells);

            CellStorage.NumberOfVisibleOutrights = numberOfOutrights;
            _gridPainter.NumberOfVisibleNuggets = numberOfOutrights;
            if (toSetNewSelection) {
                SelectedCells = alternateSelectedCells;
            }
        }
        protected override PainterBase ScrollablePainter => _gridPainter;
        /// <summary>
        /// Each scrollbar starts after the header strip on its axis and is shortened by the corner
        /// square when the other bar is visible. LargeChange equals one grid page. Each filler
        /// covers the header-strip part of the bar's band plus one border. For example, a panel 300
        /// high with a 17px bar and a border of 1 puts the bottom filler at Y=282, height 18.
        /// </summary>
        protected override void UpdateSrollBars(bool isHorizontalScrollBarShallBeVisible, bool isVerticalScrollBarShallBeVisible) {
            if (isHorizontalScrollBarShallBeVisible) {
                _horizontalScrollbarOffsetElement.X = 0;
                _horizontalScrollbarOffsetElement.Width = _verticalHeadersPainter.Size.Width;
                _horizontalScrollbarOffsetElement.Y = _spreadMatrixPanel.Height - _spreadMatrixPanel.HScrollBar.Height;
                _horizontalScrollbarOffsetElement.Y -= _spreadMatrix.Style.GridBorderWidth;
                _horizontalScrollbarOffsetElement.Height = _spreadMatrixPanel.HScrollBar.Height + _spreadMatrix.Style.GridBorderWidth;
                _spreadMatrixPanel.HScrollBar.Location = new Point(_verticalHeadersPainter.Size.Width, _spreadMatrixPanel.Size.Height - _spreadMatrixPanel.HScrollBar.Height);
                int width = _spreadMatrixPanel.Size.Width - _verticalHeadersPainter.Size.Width;
                width -= isVerticalScrollBarShallBeVisible ? _spreadMatrixPanel.ScrollbarIntersection.Width : 0;
                _spreadMatrixPanel.HScrollBar.Width = width;
                _spreadMatrixPanel.HScrollBar.LargeChange = _gridPainter.Size.Width;
            }
            if (isVerticalScrollBarShallBeVisible) {
                _verticalScrollbarOffsetElement.Y = 0;
                _verticalScrollbarOffsetElement.Height = _horizontalHeadersPainter.Size.Height;
                _verticalScrollbarOffsetElement.X = _spreadMatrixPanel.Width - _spreadMatrixPanel.VScrollBar.Width;
                _verticalScrollbarOffsetElement.X -= _spreadMatrix.Style.GridBorderWidth;
                _verticalScrollbarOffsetElement.Width = _spreadMatrixPanel.VScrollBar.Width + _spreadMatrix.Style.GridBorderWidth;
                _spreadMatrixPanel.VScrollBar.Location = new Point(_spreadMatrixPanel.Size.Width - _spreadMatrixPanel.VScrollBar.Width, _horizontalHeadersPainter.Size.Height);
                int height = _spreadMatrixPanel.Size.Height - _horizontalHeadersPainter.Size.Height;
                height -= isHorizontalScrollBarShallBeVisible ? _spreadMatrixPanel.ScrollbarIntersection.Height : 0;
                _spreadMatrixPanel.VScrollBar.Height = height;
                _spreadMatrixPanel.VScrollBar.LargeChange = _gridPainter.Size.Height;
            }
        }
        /// <summary>
        /// Without pivot, a grid cell just off the diagonal (column = row+1) whose column is below
        /// the count moves to column header (column,0). A column-header cell at or past the count
        /// moves to grid (column, column-1). With a count of 3, grid (2,1) goes to header (2,0) and
        /// header (4,0) goes to grid (4,3). Pivoted, the same rule applies to rows and row headers.
        /// </summary>
        private void adjustFocusForOutright(int numberOfOutrights) {
            if (numberOfOutrights == -1) {
                return;
            }
            var index = _focusedPair.Index;
            var painter = _focusedPair.Painter;
            GridIndex storageIndex = painter.TranslateToCellStorageIndex(index);
            if (CellStorage[storageIndex.Column, storageIndex.Row] is EmptySpreadNugget) {
                return;
            }

            if (IsSwapped) {
                // quote is to be focused on vertical headers; that is, the spread quote on the main grid
                if (painter == _gridPainter && index.Row < numberOfOutrights && (index.Row == index.Column + 1)) {
                    SetFocus(_verticalHeadersPainter, new GridIndex(0, index.Row), false, false);
                }
                // quote is to be focused on the main grid; that is, the outright quote on the main grid
                else if (_focusedPair.Painter == _verticalHeadersPainter && index.Row >= numberOfOutrights && index.Column == 0) {
                    SetFocus(_gridPainter, new GridIndex(index.Row - 1, index.Row), false, false);
                }
            }
            else {
                // quote is to be focused on horizontal headers; that is, the spread quote on the main grid
                if (_focusedPair.Painter == _gridPainter && index.Column < numberOfOutrights && (index.Column == index.Row + 1)) {
                    SetFocus(_horizontalHeadersPainter, new GridIndex(index.Column, 0), false, false);
                }
                // quote is to be focused on the main grid; that is, the outright quote on the main grid
                else if (_focusedPair.Painter == _horizontalHeadersPainter && index.Column >= numberOfOutrights && index.Row == 0) {
                    SetFocus(_gridPainter, new GridIndex(index.Column, index.Column - 1), false, false);
                }
            }
        }
        /// <summary>
        /// Works on a copy of the selection using the same diagonal and header mapping as
        /// adjustFocusForOutright, with &lt;= and &gt; against the count. Cells with empty nuggets
        /// keep their index but still force a reset. Once a reset is flagged, it stays flagged for
        /// the remaining cells.
        /// </summary>
        private bool adjustSelectionForOutrights(int numberOfOutrights, out IList<GridIndex> newSelectedCells) {
            newSelectedCells = null;
            int n = SelectedCells.Count;
            if (n == 0 || numberOfOutrights == -1) {
                return false;
            }
            newSelectedCells = new List<GridIndex>(SelectedCells);
            bool toSetNewSelection = false;
            bool isSwapped = IsSwapped;
            for (int i = 0; i < n; i++) {
                GridIndex oldPainterIndex = SelectedCells[i];
                if (CellStorage[oldPainterIndex.Column, oldPainterIndex.Row] is EmptySpreadNugget) {
                    toSetNewSelection = true;
                    continue;
                }
                if (isSwapped) {
                    // selected cell should shift in painter coordinates
                    if (oldPainterIndex.Row <= numberOfOutrights && oldPainterIndex.Row == oldPainterIndex.Column + 1) {
                        newSelectedCells[i] = new GridIndex(0, oldPainterIndex.Row);
                        toSetNewSelection = true;
                    }
                    else if (oldPainterIndex.Row > numberOfOutrights && oldPainterIndex.Column == 0) {
                        newSelectedCells[i] = new GridIndex(oldPainterIndex.Row - 1, oldPainterIndex.Row);
                        toSetNewSelection = true;
                    }
                    // selected cell should remain where it was
                    if (!toSetNewSelection) {
                        toSetNewSelection = oldPainterIndex.Row == oldPainterIndex.Column + 1 || oldPainterIndex.Column == 0;
                    }
                }
                else {
                    // selected cell should shift in painter coordinates
                    if (oldPainterIndex.Column <= numberOfOutrights && oldPainterIndex.Column == oldPainterIndex.Row + 1) {
                        newSelectedCells[i] = new GridIndex(oldPainterIndex.Column, 0);
                        toSetNewSelection = true;
                    }
                    else if (oldPainterIndex.Column > numberOfOutrights && oldPainterIndex.Row == 0) {
                        newSelectedCells[i] = new GridIndex(oldPainterIndex.Column, oldPainterIndex.Column - 1);
                        toSetNewSelection = true;
                    }
                    // selected cell should remain where it was
                    if (!toSetNewSelection) {
                        toSetNewSelection = oldPainterIndex.Column == oldPainterIndex.Row + 1 || oldPainterIndex.Row == 0;
                    }
                }
            }
            return toSetNewSelection;
        }
        /// <summary>
        /// Returns -1 when outrights aren't diagonal. Otherwise the scroll offset is rounded to
        /// whole cells and 1 is added: a cell height of 20 and an offset of 30 give (30+10)/20+1 =
        /// 3. When pivoted, the horizontal offset and cell width are used.
        /// </summary>
        private int getVisibleOutrightsNumber() {
            if (!CellStorage.AreOutrightsDiagonal) {
                return -1;
            }
            if (IsSwapped) {
                int cellWidth = GetCellSize(SpreadNuggetLayoutType.Spread).Width;
                return (_spreadMatrixPanel.HScrollBar.Value + (cellWidth / 2)) / cellWidth + 1;
            }
            int cellHeight = GetCellSize(SpreadNuggetLayoutType.Spread).Height;
            return (_spreadMatrixPanel.VScrollBar.Value + (cellHeight / 2)) / cellHeight + 1;
        }
    }
}
