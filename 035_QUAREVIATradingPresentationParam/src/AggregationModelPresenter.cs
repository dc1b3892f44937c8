/*
 * Presents an aggregation model as an editable vertical grid: a caption column followed by one
 * column per leg, with rows grouped into strategy properties, a Buys/Sells tab strip, a
 * market-taking section and a market-making section. Data flows both ways. UpdateView copies the
 * model's values for the side chosen in the tab strip into cells while grid events are detached,
 * cell and mouse-wheel handlers write edits back to the model, and the model's PropertyChanged and
 * LegChanged events refresh single cells. Two bit masks, the model's serialize checks and the row
 * presenters decide whether the market-making group shows as dirty, and its undo button resets
 * those settings. Collapsed state of group rows is read from and written to the settings, and the
 * grid must exist before a model is assigned because the Model setter calls UpdateView.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows.GroupRowControlPolicies;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Aggregation;
using QUAREVIA.Trading.ParametersContract;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.Specialized.CQGExtensions;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Aggregation = QUAREVIA.Trading.Parameters.Aggregation;

namespace QUAREVIA.Trading.Presentation.Parameters
{
    /// <summary>
    /// Also implements IAggregationUIContext, so row presenters built with this instance read the
    /// current trade side, numeric helper, market-making mode and leg enablements from it.
    /// </summary>
    public sealed class AggregationModelPresenter :
        SymbolModelPresenter,
        IAggregationUIContext,
        IColumnNumericFormatter<decimal>
    {
        #region Constants

        // NOTE: Please increment individual help context values if you stumble upon any.
        private const ulong AGGREGATION_TRADING_PARAMETERS_DLG_HELP_CONTEXT = 167222ul;
        /// <summary>
        /// Help contexts raised per super group by handleContextHelpRequested, where 0 is kept to
        /// mean that no context applies.
        /// </summary>
        private const ulong STRATEGY_PROPERTIES_HELP_CONTEXT = 167223ul;
        private const ulong MARKET_TAKING_HELP_CONTEXT = 167224ul;
        private const ulong MARKET_MAKING_HELP_CONTEXT = 167225ul;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the grid without a model or settings. _settings stays null, so
        /// applyVisualSettings restores no collapsed state, and Model must be set before UpdateView
        /// is called.
        /// </summary>
        public AggregationModelPresenter()
        {
            initializeFormatters();
            initializeView();
        }

        /// <summary>
        /// Order matters here. The model is checked first, so a bad model fails before any view is
        /// built. Settings come before initializeView because applyVisualSettings reads them, and
        /// initializeFormatters comes before initializeView because the timeout row's validator
        /// uses _timeoutNumeric. Model is assigned last because its setter calls UpdateView, which
        /// needs the grid rows.
        /// </summary>
        public AggregationModelPresenter(Aggregation.Model aggregationModel, ISettingsBag settings)
        {
            verifyModel(aggregationModel);
            SetSettings(settings);
            initializeFormatters();
            initializeView();
            Model = aggregationModel;
        }

        #endregion

        #region Public properties

        public Aggregation.Model Model
        {
            get => _model;
            set
            {
                // The value is checked before anything is detached, so a null or leg-less model
                // throws and leaves the current model and its subscriptions untouched.
                var model = verifyModel(value);

                // Handlers move from the old model to the new one. UpdateView runs before
                // subscribing, so the refresh is driven only by the new model's current state.
                unsubscribeModel();
                _model = model;
                UpdateView();
                subscribeModel();
            }
        }

        /// <summary>
        /// Replaces the settings wrapper. The old wrapper's Changed handler is removed first, so a
        /// discarded bag no longer raises ChangesAvailable. Collapsed rows are not reapplied here,
        /// because applyVisualSettings only runs from initializeView.
        /// </summary>
        public void SetSettings(ISettingsBag settingsBag)
        {
            if (_settings != null)
                _settings.Changed -= RaiseChangesAvailable;

            _settings = new SymbolModelPresenterSettingsBase(settingsBag.EnsureArgumentNotNull(nameof(settingsBag)));
            _settings.Changed += RaiseChangesAvailable;
        }

        /// <summary>
        /// Double dispatch: the visitor picks its overload for this concrete presenter type.
        /// </summary>
        public override void AcceptVisitor(ISymbolModelPresenterVisitor visitor)
        {
            visitor.VerifyArgumentNotNull(nameof(visitor));
            visitor.Visit(this);
        }

        #endregion

        #region Overriden members

        /// <summary>
        /// Model handlers are detached before the view is disposed. base.Dispose sits in finally,
        /// so it runs even when one of these steps throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    unsubscribeModel();
                    DisposeUtility.Dispose(ref _toolTip);
                    DisposeUtility.Dispose(ref _view);
                    if (_settings != null)
                        _settings.Changed -= RaiseChangesAvailable;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Column 0 holds the row captions, so leg columns are offset by one.
        /// </summary>
        protected override int GetLegIndex(int columnIndex) => getLegIndex(columnIndex);

        public override ISymbolModel SymbolModel => _model;

        public override Control View => _view;

        public override ulong HelpContext => AGGREGATION_TRADING_PARAMETERS_DLG_HELP_CONTEXT;

        #endregion

        #region IAggregationUIContext members

        /// <summary>
        /// These members serve the row presenters created in initializeView with this as their
        /// context. TradeSide follows the selected tab.
        /// </summary>
        TradeSide IAggregationUIContext.TradeSide => UITradeSide;

        NumericHelper IAggregationUIContext.Numeric => Numeric;

        bool IAggregationUIContext.IsInMarketMakingMode => _model.IsMarketMakingMode(UITradeSide);

        ModelEnablements IAggregationUIContext.ModelEnablements => _model.AggregationEnablements;

        #endregion

        #region Public methods

        /// <summary>
        /// Column 1 maps to leg 0. Column 0 is the caption column and has no leg.
        /// </summary>
        public Aggregation.Leg GetLeg(int columnIndex) => _model.Legs[getLegIndex(columnIndex)];

        #endregion

        #region Internal methods

        /// <summary>
        /// Static counterparts for code that holds a leg collection or a leg but not a presenter.
        /// They use the same one-column offset, e.g. a leg with Index 2 sits in column 3.
        /// </summary>
        internal static Aggregation.Leg GetLeg(LegCollectionBase<Aggregation.Leg> legs, int columnIndex) => legs[getLegIndex(columnIndex)];
        internal static int GetColumnIndex(Aggregation.Leg leg) => getColumnIndex(leg.Index);

        #endregion

        private void initializeFormatters()
        {
            // Timeout cells are formatted and parsed with the leg's timeout precision, while the
            // other numeric rows use the shared Numeric helper.
            _timeoutNumeric = new NumericHelper(Aggregation.Leg.TimeoutFractionPrecision);
        }

        /// <summary>
        /// Rejects a null model through VerifyArgumentNotNull and a model with no legs with
        /// NotSupportedException. Returning the model lets the setter validate and capture it in
        /// one step.
        /// </summary>
        private static Aggregation.Model verifyModel(Aggregation.Model model)
        {
            model.VerifyArgumentNotNull(nameof(model));
            if (model.Legs.Count == 0)
            {
                throw new NotSupportedException("Model with no legs is not supported.");
            }
            return model;
        }

        /// <summary>
        /// Full refresh for the side selected in the tab strip. Grid events are detached so that
        /// writing cell values does not feed back into the model or raise ChangesAvailable. Layout
        /// is suspended so the rows are laid out once at the end.
        /// </summary>
        public override void UpdateView()
        {
            unsubscribeGridEvents();
            _view.SuspendGridLayout();

            // Columns are brought to legs+1 first, so the per-leg cell writes below index columns
            // that exist.
            updateLegColumns();

            _symbolColorRow.GetSpannedCell(1).Value = new ColorPick(_model.SymbolColor);
            // An empty model color hides the row; otherwise the color also tints the grid's dirty
            // mark.
            _symbolColorRow.Visible = !_model.SymbolColor.IsEmpty;
            if (_symbolColorRow.Visible)
                _view.DirtyMarkColor = _model.SymbolColor;

            _overfillManagementRadioGroup[1].Value = _model.GetOverfillManagement(UITradeSide);
            _separateSettingsCheckRow.GetSpannedCell(1).Value = _model.SeparateSettingsForBuysAndSells;
            // Runs before the leg loop. If separate settings are off, the tab is forced to Buys
            // and the per-leg values below are read for Buys.
            updateSeparateBuysAndSellsRepresentation();

            Aggregation.LegCollection legs = _model.Legs;
            // The change masks are rebuilt from scratch on each refresh. Each leg owns bit 1 <<
            // legIndex, e.g. leg 2 sets the bit with value 4.
            _marketMakingTradingDistributionChangeMask = new BitVector32();
            _marketMakingUseIcebergOrdersChangeMask = new BitVector32();

            for (int legIndex = 0; legIndex < legs.Count; legIndex++)
            {
                Aggregation.Leg leg = legs[legIndex];
                int columnIndex = getColumnIndex(legIndex);

                _sizeRow.Cells[columnIndex].Value = Numeric.Format(leg.Size);
                _marketTakingTradingDistributionRow.Cells[columnIndex].Value = Numeric.Format(leg.GetMarketTakingTradingDistribution(UITradeSide));
                _timeoutRow.Cells[columnIndex].Value = _timeoutNumeric.Format(leg.GetTimeout(UITradeSide));

                _preferredOrderTypeRadioGroup[columnIndex].Value = leg.GetPreferredOrderType(UITradeSide);

                _marketMakingTradingDistributionRow.Cells[columnIndex].Value = Numeric.Format(leg.GetMarketMakingTradingDistribution(UITradeSide));
                // A set bit marks a leg whose ShouldSerialize check reports true for the current
                // side; updateUndoState treats any set bit as dirty.
                _marketMakingTradingDistributionChangeMask[1 << legIndex] = _model.ShouldSerializeMarketMakingTradingDistribution(leg, UITradeSide);
                _marketMakingUseIcebergOrdersChangeMask[1 << legIndex] = _model.ShouldSerializeUseIcebergOrders(leg, UITradeSide);

                _useIcebergOrdersRow.Cells[columnIndex].Value = leg.GetUseIcebergOrders(UITradeSide);
                // Must follow the order-type and iceberg writes above, since it reads the leg's
                // order type and may clear the iceberg cell.
                updateIcebergOptionsEnabled(columnIndex, leg);
            }
            // Hides the iceberg cells of legs disabled in the enablements, and hides the whole row
            // if no leg is enabled.
            setIcebergOptionsVisible(Model.AggregationEnablements);

            // Dirty state is computed after both masks are filled. updateMarketMakingMode then
            // sets the mode checkbox and enables cells per leg.
            updateUndoState();
            updateMarketMakingMode();

            // Hands the current legs to the row presenters that manage their own rows: leg
            // offsets, short sale, working threshold, hedge type and iceberg visible size.
            _rowPresenters.SetModel(_model.Legs);

            _view.ResumeGridLayout();
            // Events are reattached only after layout resumes, so none of the writes above reach
            // the handlers.
            subscribeGridEvents();
        }

        /// <summary>
        /// Makes the column count equal legs+1 and refreshes captions and widths. Example: with 5
        /// columns and 2 legs, getLegIndex(5)=4&gt;2 drops a column and getLegIndex(4)=3&gt;2 drops
        /// another. getLegIndex(3)=2 then stops the loop at 3 columns.
        /// </summary>
        private void updateLegColumns()
        {
            ColumnCollection viewColumns = _view.Columns;
            Aggregation.LegCollection legs = _model.Legs;

            while (getLegIndex(viewColumns.Count) > legs.Count)
            {
                viewColumns.RemoveAt(viewColumns.Count - 1);
            }

            for (int legIndex = 0; legIndex < legs.Count; legIndex++)
            {
                Aggregation.Leg leg = legs[legIndex];
                int columnIndex = getColumnIndex(legIndex);

                if (columnIndex < viewColumns.Count)
                {
                    // Kept columns widen to fit the volume format at 0.75 em per digit and are
                    // never narrower than LegColumnWidth, e.g. 12 digits give 9 em if that is
                    // larger. Newly added columns get LegColumnWidth without this adjustment.
                    float width = Math.Max(LegColumnWidth.Value, leg.VolumeFormat.DigitsCount * 0.75f);
                    viewColumns[columnIndex].UpdateWidth(new ColumnWidth(width, ColumnWidthUnit.Em));
                    viewColumns[columnIndex].Caption = leg.DisplayName;
                }
                else
                {
                    viewColumns.Add(new Column(leg.DisplayName, LegColumnWidth));
                }
            }
        }

        /// <summary>
        /// Mirrors the model's mode for the current side into the checkbox, then enables or
        /// disables the market-making cells and overfill options to match.
        /// </summary>
        private void updateMarketMakingMode()
        {
            bool useMarketMaking = _model.IsMarketMakingMode(UITradeSide);
            _useMarketMakingModeRow.GetSpannedCell(1).Value = useMarketMaking;

            setUseMarketMakingGroupEnabled(useMarketMaking, _model.CanAvoidOverfills(UITradeSide));
        }

        /// <summary>
        /// The market-making group shows its undo state when either mask has any leg bit set. It
        /// also does so when overfill management, the leg offset or any row presenter value would
        /// be serialized.
        /// </summary>
        private void updateUndoState()
        {
            _marketMakingSuperGroup.IsDirty =
                (_marketMakingTradingDistributionChangeMask.Data != 0)
                || (_marketMakingUseIcebergOrdersChangeMask.Data != 0)
                || _model.ShouldSerializeOverfillManagement(UITradeSide)
                || _model.ShouldSerializeMarketMakingLegOffset(UITradeSide)
                || _rowPresenters.ShouldSerializeValues();
        }

        /// <summary>
        /// Restores the stored collapsed state of every group row. A null from the settings means
        /// nothing is stored for that row, and its current state is kept. The try/finally keeps
        /// layout from staying suspended if reading the settings throws.
        /// </summary>
        private void applyVisualSettings()
        {
            _view.SuspendGridLayout();
            try
            {
                _view.Rows.IterateForward(new ForEachGroupRow(row =>
                {
                    var collapsed = _settings?.GetRowCollapsed(row);
                    if (collapsed != null)
                    {
                        row.Collapsed = collapsed.Value;
                    }
                }));
            }
            finally
            {
                _view.ResumeGridLayout();
            }
        }

        /// <summary>
        /// Every += here has a matching -= in unsubscribeGridEvents, and UpdateView calls both
        /// around each refresh. A handler added here without its removal would be attached again on
        /// every refresh. CellValueChanging raises ChangesAvailable while a cell is being edited,
        /// and CellValueChanged writes the committed value to the model.
        /// </summary>
        private void subscribeGridEvents()
        {
            _view.RowStateChanged += handleRowStateChanged;
            _marketMakingPolicy.UndoRequested += handleMarketMakingUndoRequested;

            _sizeRow.CellValueChanging += RaiseChangesAvailable;
            _marketTakingTradingDistributionRow.CellValueChanging += RaiseChangesAvailable;
            _timeoutRow.CellValueChanging += RaiseChangesAvailable;
            _marketMakingTradingDistributionRow.CellValueChanging += RaiseChangesAvailable;
            _rowPresenters.ChangesAvailable += RaiseChangesAvailable;
            _sizeRow.CellValueChanged += handleSizeCellValueChanged;
            _symbolColorRow.CellValueChanged += handleSymbolColorCellValueChanged;
            _separateSettingsCheckRow.CellValueChanged += handleSeparateSettingsCheckChanged;

            _buysSellsTabsRow.TabSelected += handleBuysSellsTabsRowTabSelected;

            _marketTakingTradingDistributionRow.CellValueChanged += handleMarketTakingTradingDistributionCellValueChanged;
            _timeoutRow.CellValueChanged += handleTimeoutCellValueChanged;
            _preferredOrderTypeRadioGroup.RadioOptionChanged += handlePreferredOrderTypeRadioOptionChanged;

            _useMarketMakingModeRow.CellValueChanged += handleUseMarketMakingModeRowCellValueChanged;
            _marketMakingTradingDistributionRow.CellValueChanged += handleMarketMakingTradingDistributionCellValueChanged;
            _useIcebergOrdersRow.CellValueChanged += handleUseIcebergOrdersCellValueChanged;
            _overfillManagementRadioGroup.RadioOptionChanged += handleOverfillManagementRadioOptionChanged;

            _sizeRow.CellMouseWheel += handleSizeCellMouseWheel;
            _timeoutRow.CellMouseWheel += handleTimeoutCellMouseWheel;

            _marketTakingTradingDistributionRow.CellMouseWheel += handleMarketTakingTradingDistributionCellMouseWheel;
            _marketMakingTradingDistributionRow.CellMouseWheel += handleMarketMakingTradingDistributionCellMouseWheel;
            _rowPresenters.SubscribeToView();
        }

        /// <summary>
        /// Persists collapse changes to the settings. The cast assumes only group rows report a
        /// collapsed change.
        /// </summary>
        private void handleRowStateChanged(object sender, RowStateChangedEventArgs args)
        {
            if (args.IsCollapsedChanged)
            {
                _settings.SetRowCollapsed(args.Row, ((GroupRowBase)args.Row).Collapsed);
            }
        }

        private void unsubscribeGridEvents()
        {
            _view.RowStateChanged -= handleRowStateChanged;
            _marketMakingPolicy.UndoRequested -= handleMarketMakingUndoRequested;

            _sizeRow.CellValueChanging -= RaiseChangesAvailable;
            _marketTakingTradingDistributionRow.CellValueChanging -= RaiseChangesAvailable;
            _timeoutRow.CellValueChanging -= RaiseChangesAvailable;
            _marketMakingTradingDistributionRow.CellValueChanging -= RaiseChangesAvailable;
            _rowPresenters.ChangesAvailable -= RaiseChangesAvailable;
            _sizeRow.CellValueChanged -= handleSizeCellValueChanged;
            _symbolColorRow.CellValueChanged -= handleSymbolColorCellValueChanged;
            _separateSettingsCheckRow.CellValueChanged -= handleSeparateSettingsCheckChanged;

            _buysSellsTabsRow.TabSelected -= handleBuysSellsTabsRowTabSelected;

            _marketTakingTradingDistributionRow.CellValueChanged -= handleMarketTakingTradingDistributionCellValueChanged;
            _timeoutRow.CellValueChanged -= handleTimeoutCellValueChanged;
            _preferredOrderTypeRadioGroup.RadioOptionChanged -= handlePreferredOrderTypeRadioOptionChanged;

            _useMarketMakingModeRow.CellValueChanged -= handleUseMarketMakingModeRowCellValueChanged;
            _marketMakingTradingDistributionRow.CellValueChanged -= handleMarketMakingTradingDistributionCellValueChanged;
            _useIcebergOrdersRow.CellValueChanged -= handleUseIcebergOrdersCellValueChanged;
            _overfillManagementRadioGroup.RadioOptionChanged -= handleOverfillManagementRadioOptionChanged;

            _sizeRow.CellMouseWheel -= handleSizeCellMouseWheel;
            _timeoutRow.CellMouseWheel -= handleTimeoutCellMouseWheel;

            _marketTakingTradingDistributionRow.CellMouseWheel -= handleMarketTakingTradingDistributionCellMouseWheel;
            _marketMakingTradingDistributionRow.CellMouseWheel -= handleMarketMakingTradingDistributionCellMouseWheel;
            _rowPresenters.UnsubscribeFromView();
        }

        private void subscribeModel()
        {
            // Covers the Model setter's first assignment, where unsubscribeModel runs before any
            // model exists, and disposal of a presenter that never got a model.
            if (_model == null)
                return;

            // Model changes also raise ChangesAvailable. Property and leg changes refresh single
            // cells instead of the whole view.
            _model.Changed += RaiseChangesAvailable;
            _model.PropertyChanged += handleModelPropertyChanged;
            _model.Legs.LegChanged += handleModelLegChanged;

            _rowPresenters.SubscribeToModel();
        }

        private void unsubscribeModel()
        {
            if (_model == null)
                return;

            _model.Changed -= RaiseChangesAvailable;
            _model.PropertyChanged -= handleModelPropertyChanged;
            _model.Legs.LegChanged -= handleModelLegChanged;

            _rowPresenters.UnsubscribeFromModel();
        }

        /// <summary>
        /// Column 0 is the caption column, so column 1 holds leg 0 and, e.g., column 3 holds leg 2.
        /// getColumnIndex is the inverse.
        /// </summary>
        private static int getLegIndex(int columnIndex)
        {
            return columnIndex - 1;
        }

        private static int getColumnIndex(int legIndex)
        {
            return legIndex + 1;
        }

        /// <summary>
        /// Refreshes only the cell tied to the changed property. The side comes from
        /// AggrPropertyChangedEventArgs when the event carries it; otherwise it stays at the zero
        /// TradeSide value.
        /// </summary>
        private void handleModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            var propertyName = args.PropertyName;

            TradeSide tradeSide = 0;
            if (args is AggrPropertyChangedEventArgs aggrArgs)
            {
                tradeSide = aggrArgs.TradeSide;
            }

            if (propertyName == nameof(Aggregation.Model.SymbolColor))
            {
                _symbolColorRow.GetSpannedCell(1).Value = new ColorPick(_model.SymbolColor);
            }
            else if (propertyName == "OverfillManagement")
            {
                _overfillManagementRadioGroup[1].Value = _model.GetOverfillManagement(tradeSide);
            }
            else if (propertyName == nameof(Aggregation.Model.SeparateSettingsForBuysAndSells))
            {
                _separateSettingsCheckRow.GetSpannedCell(1).Value = _model.SeparateSettingsForBuysAndSells;
                updateSeparateBuysAndSellsRepresentation();
            }

            // Dirty state is recomputed for every property, including ones not handled above.
            updateUndoState();
        }

        /// <summary>
        /// Leg-level counterpart of handleModelPropertyChanged: it maps the leg's Index to its
        /// column and rewrites only that cell. Size has no side, and the other properties are read
        /// for the side carried by AggrLegChangedEventArgs.
        /// </summary>
        private void handleModelLegChanged(object sender, LegChangedEventArgs<Aggregation.Leg> args)
        {
            Aggregation.Leg leg = args.Leg;
            string propertyName = args.PropertyName;

            TradeSide tradeSide = 0;
            if (args is AggrLegChangedEventArgs aggrArgs)
            {
                tradeSide = aggrArgs.TradeSide;
            }

            var colIndex = GetColumnIndex(leg);
            var legIndex = getLegIndex(colIndex);

            if (propertyName == nameof(Aggregation.Leg.Size))
            {
                _sizeRow.Cells[colIndex].Value = Numeric.Format(leg.Size);
            }
            else if (propertyName == "PreferredOrderType")
            {
                _preferredOrderTypeRadioGroup[colIndex].Value = leg.GetPreferredOrderType(tradeSide);
            }
            else if (propertyName == "MarketTakingTradingDistribution")
            {
                _marketTakingTradingDistributionRow.Cells[colIndex].Value = Numeric.Format(leg.GetMarketTakingTradingDistribution(tradeSide));
            }
            else if (propertyName == "MarketMakingTradingDistribution")
            {
                _marketMakingTradingDistributionRow.Cells[colIndex].Value = Numeric.Format(leg.GetMarketMakingTradingDistribution(tradeSide));
                // Only the market-making distribution and the iceberg flag keep a mask bit,
                // matching what UpdateView fills, so only these two branches touch the masks.
                _marketMakingTradingDistributionChangeMask[1 << legIndex] = _model.ShouldSerializeMarketMakingTradingDistribution(leg, tradeSide);
            }
            else if (propertyName == "Timeout")
            {
                _timeoutRow.Cells[colIndex].Value = _timeoutNumeric.Format(leg.GetTimeout(tradeSide));
            }
            else if (propertyName == "UseIcebergOrders")
            {
                _useIcebergOrdersRow.Cells[colIndex].Value = leg.GetUseIcebergOrders(tradeSide);
                _marketMakingUseIcebergOrdersChangeMask[1 << legIndex] = _model.ShouldSerializeUseIcebergOrders(leg, tradeSide);
            }

            updateUndoState();
        }

        /// <summary>
        /// Maps the sending super group to its help context. A sender that is none of the three
        /// leaves 0 and raises nothing.
        /// </summary>
        private void handleContextHelpRequested(object sender, EventArgs args)
        {
            var group = (SuperGroupRow)sender;
            ulong helpContext = 0;

            if (ReferenceEquals(group, _strategyPropertiesSuperGroup))
            {
                helpContext = STRATEGY_PROPERTIES_HELP_CONTEXT;
            }
            else if (ReferenceEquals(group, _marketTakingSuperGroup))
            {
                helpContext = MARKET_TAKING_HELP_CONTEXT;
            }
            else if (ReferenceEquals(group, _marketMakingSuperGroup))
            {
                helpContext = MARKET_MAKING_HELP_CONTEXT;
            }

            if (helpContext != 0)
            {
                RaiseContextHelpRequested(helpContext);
            }
        }

        /// <summary>
        /// Copies of the picker's color arrays are passed by ref so the handler may replace them.
        /// Whatever comes back becomes the picker's default and custom colors before it opens.
        /// </summary>
        private void handleColorPickerPrePopup(object sender, EventArgs args)
        {
            var picker = (ColorPicker)sender;
            Color[] defaults = (Color[])picker.DefaultColors.Clone();
            Color[] customs = (Color[])picker.CustomColors.Clone();
            RaiseSymbolColorsRequested(ref defaults, ref customs);
            picker.DefaultColors = defaults;
            picker.CustomColors = customs;
        }

        /// <summary>
        /// Custom colors are reported only when the picker says they were modified.
        /// </summary>
        private void handleColorPickerClosed(object sender, EventArgs args)
        {
            var picker = (ColorPicker)sender;
            if (picker.WereCustomColorsModified)
                RaiseSymbolColorsChanged(picker.CustomColors);
        }

        #region Event handlers

        /// <summary>
        /// Resets every market-making setting for the current side in the model: mode, overfills,
        /// iceberg use, unit, visible size and leg offset. Only the mode checkbox and enablement
        /// are refreshed here directly.
        /// </summary>
        private void handleMarketMakingUndoRequested(object sender, EventArgs args)
        {
            _model.ResetMarketMakingMode(UITradeSide);
            _model.ResetOverfillManagement(UITradeSide);

            _model.ResetUseIcebergOrders(UITradeSide);
            _model.ResetIcebergOrdersUnit(UITradeSide);
            _model.ResetIcebergVisibleSize(UITradeSide);

            _model.ResetMarketMakingLegOffset(UITradeSide);

            updateMarketMakingMode();
        }

        /// <summary>
        /// Parses the text as an unsigned integer and writes it to the leg. The cell is rewritten
        /// from the model when parsing fails or the model kept a different value, e.g. text that
        /// does not parse reverts to the leg's current size.
        /// </summary>
        private void handleSizeCellValueChanged(object sender, CellValueChangedEventArgs args)
        {
            var value = (string)args.CellValue;
            var columnIndex = args.ColumnIndex;
            var modelLeg = GetLeg(columnIndex);

            uint result;
            var success = Numeric.TryParse(value, out result);
            if (success)
            {
                modelLeg.Size = result;
            }
            if (!success || modelLeg.Size != result)
            {
                _sizeRow.Cells[columnIndex].Value = Numeric.Format(modelLeg.Size);
            }
        }

        /// <summary>
        /// Stores the picked color in the model and uses it for the dirty mark at once.
        /// </summary>
        private void handleSymbolColorCellValueChanged(object sender, CellValueChangedEventArgs args)
        {
            var pick = (ColorPick)args.CellValue;
            var color = pick.Color;
            _model.SymbolColor = color;
            _view.DirtyMarkColor = color;
        }

        /// <summary>
        /// A null cell value counts as unchecked.
        /// </summary>
        private void handleSeparateSettingsCheckChanged(object sender, CellValueChangedEventArgs e)
        {
            _model.SeparateSettingsForBuysAndSells = (bool)(e.CellValue ?? false);
        }

        /// <summary>
        /// Ignores changes raised while this handler itself is normalizing the other legs, so
        /// rewriting their cells does not start another normalization.
        /// </summary>
        private void handleMarketTakingTradingDistributionCellValueChanged(object sender, CellValueChangedEventArgs args)
        {
            if (_normalizingMarketTakingDistributions)
            {
                return;
            }

            var value = (string)args.CellValue;
            var columnIndex = args.ColumnIndex;
            var modelLeg = GetLeg(columnIndex);

            double result;
            var success = Numeric.TryParse(value, out result);
            if (success)
            {
                // After the edited leg is written, the model adjusts the side's distributions if
                // IsMarketTakingDistributionsNormalized fails, given the edited leg's index. A
                // balloon tooltip then tells the user.
                modelLeg.SetMarketTakingTradingDistribution(UITradeSide, result);

                if (!_model.IsMarketTakingDistributionsNormalized(UITradeSide))
                {
                    // The flag is cleared in finally, so a throwing normalization does not leave
                    // this handler ignoring edits for good.
                    _normalizingMarketTakingDistributions = true;
                    try
                    {
                        _model.NormalizeMarketTakingDistributions(getLegIndex(columnIndex), UITradeSide);
                    }
                    finally
                    {
                        _normalizingMarketTakingDistributions = false;
                    }

                    var rect = _marketTakingTradingDistributionRow.ClientRectangle;
                    // Anchored at the right edge of the row, halfway down its height.
                    showTooltip("Other values have changed so that the sum is 100%", _view, new Point(rect.Right, rect.Top + rect.Height / 2));
                }
            }

            // If parsing failed, result is 0 from the out parameter, but the !success check
            // rewrites the cell anyway. Any difference beyond double.Epsilon, such as a value the
            // model adjusted, also rewrites the cell with the model's value.
            var modelValue = modelLeg.GetMarketTakingTradingDistribution(UITradeSide);
            if (!success || Math.Abs(modelValue - result) > double.Epsilon)
            {
                _marketTakingTradingDistributionRow.Cells[columnIndex].Value = Numeric.Format(modelValue);
            }
        }

        /// <summary>
        /// Same parse, write and revert pattern as the size handler, but for the current side and
        /// with the timeout precision helper.
        /// </summary>
        private void handleTimeoutCellValueChanged(object sender, CellValueChangedEventArgs args)
        {
            var value = (string)args.CellValue;
            var columnIndex = args.ColumnIndex;
            var modelLeg = GetLeg(columnIndex);

            double result;
            var success = _timeoutNumeric.TryParse(value, out result);
            if (success)
            {
                modelLeg.SetTimeout(UITradeSide, result);
            }

            var modelValue = modelLeg.GetTimeout(UITradeSide);
            if (!success || Math.Abs(result - modelValue) > double.Epsilon)
            {
                _timeoutRow.Cells[columnIndex].Value = _timeoutNumeric.Format(modelValue);
            }
        }

        /// <summary>
        /// Switching the order type changes whether iceberg orders are allowed for this leg, so the
        /// iceberg cell is re-evaluated right after.
        /// </summary>
        private void handlePreferredOrderTypeRadioOptionChanged(object sender, CellValueChangedEventArgs args)
        {
            var value = (Aggregation.LegOrderType)args.CellValue;
            var columnIndex = args.ColumnIndex;
            var modelLeg = GetLeg(columnIndex);
            modelLeg.SetPreferredOrderType(UITradeSide, value);
            updateIcebergOptionsEnabled(columnIndex, modelLeg);
        }

        /// <summary>
        /// Checking the box initializes market-making mode only if the side is not already in it.
        /// Unchecking has no direct off switch here: it zeroes every leg's market-making
        /// distribution and clears iceberg use for the side. Enablement then follows the checkbox
        /// value.
        /// </summary>
        private void handleUseMarketMakingModeRowCellValueChanged(object sender, CellValueChangedEventArgs args)
        {
            var useMarketMaking = (bool)args.CellValue;
            if (useMarketMaking)
            {
                if (!_model.IsMarketMakingMode(UITradeSide))
                    _model.InitMarketMakingMode(UITradeSide);
            }
            else
            {
                foreach (var leg in _model.Legs)
                {
                    leg.SetMarketMakingTradingDistribution(UITradeSide, 0.0);
                    leg.SetUseIcebergOrders(UITradeSide, false);
                }
            }

            setUseMarketMakingGroupEnabled(useMarketMaking, _model.CanAvoidOverfills(UITradeSide));
        }

        /// <summary>
        /// Like the other text handlers, but a successful write also refreshes the mode checkbox
        /// and enablement, since the mode is read back from the model after each change.
        /// </summary>
        private void handleMarketMakingTradingDistributionCellValueChanged(object sender, CellValueChangedEventArgs args)
        {
            var value = (string)args.CellValue;
            var columnIndex = args.ColumnIndex;
            var modelLeg = GetLeg(columnIndex);

            double result;
            var success = Numeric.TryParse(value, out result);

            if (success)
            {
                modelLeg.SetMarketMakingTradingDistribution(UITradeSide, result);
                updateMarketMakingMode();
            }

            var modelValue = modelLeg.GetMarketMakingTradingDistribution(UITradeSide);
            if (!success || Math.Abs(modelValue - result) > double.Epsilon)
            {
                _marketMakingTradingDistributionRow.Cells[columnIndex].Value = Numeric.Format(modelValue);
            }
        }

        /// <summary>
        /// Writes the chosen overfill option for the current side; the radio row's values are
        /// OverfillManagement members.
        /// </summary>
        private void handleOverfillManagementRadioOptionChanged(object sender, CellValueChangedEventArgs args)
        {
            var overfillMangement = (Aggregation.OverfillManagement)args.CellValue;
            _model.SetOverfillManagement(UITradeSide, overfillMangement);
        }

        /// <summary>
        /// Each wheel event adds or subtracts one GenericNumberSpinStep by the sign of Delta, so a
        /// delta of -240 moves one step down just as -120 does. The cell is not written here; it is
        /// refreshed by handleModelLegChanged when the leg reports the change. Handled marks the
        /// wheel event as consumed.
        /// </summary>
        private void handleMarketMakingTradingDistributionCellMouseWheel(object sender, CellMouseWheelEventArgs e)
        {
            var marketMakingTradingDistribution = _model.Legs[getLegIndex(e.ColumnIndex)].GetMarketMakingTradingDistribution(UITradeSide) + Math.Sign(e.Delta) * GenericNumberSpinStep;
            _model.Legs[getLegIndex(e.ColumnIndex)].SetMarketMakingTradingDistribution(UITradeSide, marketMakingTradingDistribution);
            e.Handled = true;
        }

        /// <summary>
        /// Same step rule as the market-making wheel handler. Unlike a typed edit, this path does
        /// not normalize the other legs.
        /// </summary>
        private void handleMarketTakingTradingDistributionCellMouseWheel(object sender, CellMouseWheelEventArgs e)
        {
            var marketTakingTradingDistribution = _model.Legs[getLegIndex(e.ColumnIndex)].GetMarketTakingTradingDistribution(UITradeSide) + Math.Sign(e.Delta) * GenericNumberSpinStep;
            _model.Legs[getLegIndex(e.ColumnIndex)].SetMarketTakingTradingDistribution(UITradeSide, marketTakingTradingDistribution);
            e.Handled = true;
        }

        /// <summary>
        /// The step size for timeouts is left to SpinTimeout, which is given only the direction.
        /// </summary>
        private void handleTimeoutCellMouseWheel(object sender, CellMouseWheelEventArgs e)
        {
            var leg = _model.Legs[getLegIndex(e.ColumnIndex)];
            leg.SetTimeout(UITradeSide, SpinTimeout(leg.GetTimeout(UITradeSide), Math.Sign(e.Delta)));
            e.Handled = true;
        }

        /// <summary>
        /// Decimal arithmetic allows a negative intermediate, which Math.Max clamps before the
        /// cast: a threshold of 0 with a downward spin gives -1, then 0.
        /// </summary>
        private void handleWorkingThresholdCellMouseWheel(object sender, CellMouseWheelEventArgs e)
        {
            Aggregation.Leg leg = _model.Legs[getLegIndex(e.ColumnIndex)];
            uint wt = (uint)Math.Max(0m, leg.GetWorkingThreshold(UITradeSide) + Math.Sign(e.Delta));
            leg.SetWorkingThreshold(UITradeSide, wt);
            e.Handled = true;
        }

        /// <summary>
        /// Size is uint, so adding the int sign widens to long and 0 - 1 gives -1 instead of
        /// wrapping. Math.Max then clamps it to 0 before the cast back.
        /// </summary>
        private void handleSizeCellMouseWheel(object sender, CellMouseWheelEventArgs e)
        {
            var leg = _model.Legs[getLegIndex(e.ColumnIndex)];
            leg.Size = (uint)Math.Max(0L, leg.Size + Math.Sign(e.Delta));
            e.Handled = true;
        }

        /// <summary>
        /// Every per-side value depends on UITradeSide, so switching tabs triggers a full refresh.
        /// </summary>
        private void handleBuysSellsTabsRowTabSelected(object sender, Framework.UI.Controls.AdvancedTabbing.TabStripSelectEventArgs<Framework.UI.Controls.AdvancedTabbing.TabStripItems.TabStripItem> e)
        {
            UpdateView();
        }

        /// <summary>
        /// Writes the checkbox straight to the leg for the current side; whether the cell may be
        /// checked is governed by updateIcebergOptionsEnabled.
        /// </summary>
        private void handleUseIcebergOrdersCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var issueIcebergOrders = (bool)e.CellValue;
            var columnIndex = e.ColumnIndex;
            var modelLeg = _model.Legs[getLegIndex(columnIndex)];

            modelLeg.SetUseIcebergOrders(UITradeSide, issueIcebergOrders);
        }

        #endregion

        /// <summary>
        /// Creates one balloon tooltip on first use and reuses it, and Dispose releases it. The
        /// text is shown once while the tooltip is inactive and again after activating it, both
        /// times for AutoPopDelay.
        /// </summary>
        private void showTooltip(string text, IWin32Window control, Point location)
        {
            if (_toolTip == null)
            {
                _toolTip = new ToolTip
                {
                    IsBalloon = true,
                    UseFading = true,
                };
            }
            _toolTip.Active = false;
            _toolTip.Show(text, control, location, _toolTip.AutoPopDelay);
            _toolTip.Active = true;
            _toolTip.Show(text, control, location, _toolTip.AutoPopDelay);
        }

        /// <summary>
        /// Tab 0 means Buys; any other selected tab means Sells.
        /// </summary>
        private TradeSide UITradeSide => _buysSellsTabsRow.TabContext.SelectedIndex == TAB_INDEX_BUYS ? TradeSide.Buys : TradeSide.Sells;

        /// <summary>
        /// When separate settings are off, the tab strip is hidden and Buys is selected, so every
        /// side-specific read and write uses the Buys values.
        /// </summary>
        private void updateSeparateBuysAndSellsRepresentation()
        {
            _buysSellsTabsRow.Visible = _model.SeparateSettingsForBuysAndSells;
            if (!_buysSellsTabsRow.Visible)
            {
                _buysSellsTabsRow.TabContext.SelectedIndex = TAB_INDEX_BUYS;
            }
        }

        /// <summary>
        /// Iceberg use is allowed for a leg only when its preferred order type is Limit, the side
        /// is in market-making mode and the leg is enabled in the model. A checked cell that is not
        /// allowed is cleared. During UpdateView grid events are detached, so there only the cell
        /// changes.
        /// </summary>
        private void updateIcebergOptionsEnabled(int columnIndex, Aggregation.Leg leg)
        {
            bool enabled = leg.GetPreferredOrderType(UITradeSide) == Aggregation.LegOrderType.Limit;
            enabled &= _model.IsMarketMakingMode(UITradeSide);
            enabled &= _model.AggregationEnablements.IsLegEnabled(getLegIndex(columnIndex));

            if (leg.GetUseIcebergOrders(UITradeSide) && !enabled)
            {
                _useIcebergOrdersRow.Cells[columnIndex].Value = false;
            }

            ((ControlHostCell)_useIcebergOrdersRow.Cells[columnIndex]).Enabled = enabled;
        }

        /// <summary>
        /// Column 0 is skipped because it holds captions. Example: with legs 0 and 1 disabled and
        /// leg 2 enabled, only column 3 shows a cell and the row stays visible.
        /// </summary>
        private void setIcebergOptionsVisible(ModelEnablements enablements)
        {
            bool visible = false;
            for (int columnIndex = 1; columnIndex < _useIcebergOrdersRow.Cells.Count; columnIndex++)
            {
                var enableLeg = enablements.IsLegEnabled(getLegIndex(columnIndex));
                _useIcebergOrdersRow.Cells[columnIndex].Visible = enableLeg;
                visible |= enableLeg;
            }
            _useIcebergOrdersRow.Visible = visible;
        }

        /// <summary>
        /// The undo-button policy of the market-making group receives the style as well.
        /// </summary>
        public override void ApplyAppearanceStyle(Framework.UI.Controls.Types.AppearanceStyle appearanceStyle)
        {
            base.ApplyAppearanceStyle(appearanceStyle);

            _marketMakingPolicy.SetAppearanceStyle(appearanceStyle);
        }

        /// <summary>
        /// Builds the grid once: a caption column, then four top-level rows in display order,
        /// namely strategy properties, the Buys/Sells tab strip, market taking and market making.
        /// Leg columns are added later by updateLegColumns. Rows owned by row presenters are
        /// created by factory methods that take this as their context.
        /// </summary>
        private void initializeView()
        {
            _view = new VerticalGridControl
            {
                Font = SymbolModelPresenter.DefaultFont
            };
            _view.SuspendGridLayout();
            // This caption column is why leg columns are offset by one everywhere.
            _view.Columns.Add(new Column(string.Empty, FirstColumnWidth));

            _strategyPropertiesSuperGroup = new SuperGroupRow("Strategy Properties")
            {
                Name = "strategyPropertiesSuperGroup"
            };
            _sizeRow = RowBuilder.CreatePropertyGridRow("Size", new TextEditCellFactory(Numeric.UIntValidator));
            _symbolColorRow = RowBuilder.CreatePropertyGridRow("Color", ColorCellFactory.Instance, true);
            _separateSettingsCheckRow = RowBuilder.CreatePropertyGridRow("Separate settings for buys and sells", new CheckBoxCellFactory(), true);
            _strategyPropertiesSuperGroup.ChildRows.AddRange(new RowBase[]
            {
                _sizeRow,
                _symbolColorRow,
                _separateSettingsCheckRow,
            });
            SetBackgroundColor(_strategyPropertiesSuperGroup.ChildRows, Level2Color);


            // Tabs are added Buys first, which is what TAB_INDEX_BUYS relies on.
            _buysSellsTabsRow = new TabStripRow();
            _buysSellsTabsRow.Items.Add(new Framework.UI.Controls.AdvancedTabbing.TabStripItems.TabStripText(_buysSellsTabsRow.TabContext, TAB_TEXT_BUYS));
            _buysSellsTabsRow.Items.Add(new Framework.UI.Controls.AdvancedTabbing.TabStripItems.TabStripText(_buysSellsTabsRow.TabContext, TAB_TEXT_SELLS));


            _marketTakingSuperGroup = new SuperGroupRow("How to Take/Aggressive")
            {
                Name = "marketTakingSuperGroup"
            };
            _marketTakingTradingDistributionRow = RowBuilder.CreatePropertyGridRow("Preferred Market %", new TextEditCellFactory(Numeric.UDoubleValidator));
            var legOffsetRow = RowPresenterLegOffset.CreateForAggrMarketTaking(this);
            var isShortActionRow = RowPresenterIsShortSale.CreateForAggr(this);

            _timeoutRow = RowBuilder.CreatePropertyGridRow("Partial fills: How long to work a taking order, seconds", new TextEditCellFactory(_timeoutNumeric.UDoubleValidator));
            var workingThresholdRow = RowPresenterWorkThreshold.CreateForAggr(this);
            // The displayed options LMT and MKT map by position to the LegOrderType values in the
            // next array.
            _preferredOrderTypeRow = RowBuilder.CreatePropertyGridRadioRow("Order Type",
                                                            new TextCellFactory(),
                                                            true, new[] { "LMT", "MKT" },
                                                            new object[] { Aggregation.LegOrderType.Limit, Aggregation.LegOrderType.Market },
                                                            false);
            // Controllers give per-column access to the radio row, indexed like the other cells.
            _preferredOrderTypeRadioGroup = new RadioButtonRowController(_preferredOrderTypeRow);
            var hedgeTypeRadioGroup = RowPresenterHedgeType.CreateForAggr(this);
            _marketTakingSuperGroup.ChildRows.AddRange(new RowBase[]
            {
                _marketTakingTradingDistributionRow,
                legOffsetRow.Row,
                isShortActionRow.Row,
                _timeoutRow,
                workingThresholdRow.Row,
                _preferredOrderTypeRow,
                hedgeTypeRadioGroup.RadioGroup.Row,
            });
            SetBackgroundColor(_marketTakingSuperGroup.ChildRows, Level2Color);
            SetBackgroundColor(_preferredOrderTypeRow.ChildRows, Level3Color);


            // This policy supplies the undo button, raised as UndoRequested, which
            // subscribeGridEvents wires to handleMarketMakingUndoRequested.
            _marketMakingPolicy = new RowUndoButtonPolicy();
            _marketMakingSuperGroup = new SuperGroupRow("Market Making/Passive", _marketMakingPolicy)
            {
                Name = "marketMakingSuperGroup"
            };
            _useMarketMakingModeRow = RowBuilder.CreatePropertyGridRow("Use Market Making Mode", new CheckBoxCellFactory(), true);
            _marketMakingTradingDistributionRow = RowBuilder.CreatePropertyGridRow("Preferred Market %", new TextEditCellFactory(Numeric.UDoubleValidator));
            var legOffsetRowMarketMaking = RowPresenterLegOffset.CreateForAggrMarketMaking(this);
            _useIcebergOrdersRow = RowBuilder.CreatePropertyGridRow("Use ICBG Orders", new CheckBoxCellFactory(), false);
            var icbgVisibleSizeRow = new RowPresenterIcbgVisibleSize(this);
            // Option labels map by position to the OverfillManagement values;
            // setUseMarketMakingGroupEnabled finds the Avoid option by that value.
            _overfillManagementRow = RowBuilder.CreatePropertyGridRadioRow("Overfills",
                                                               new TextCellFactory(),
                                                               true, new[] { "Accept", "Avoid", "Preserve Queue Position" },
                                                               new object[] { Aggregation.OverfillManagement.Accept, Aggregation.OverfillManagement.Avoid, Aggregation.OverfillManagement.PreserveQueuePosition },
                                                               true);
            _overfillManagementRadioGroup = new RadioButtonRowController(_overfillManagementRow);
            _marketMakingSuperGroup.ChildRows.AddRange(new RowBase[]
            {
                _useMarketMakingModeRow,
                _marketMakingTradingDistributionRow,
                legOffsetRowMarketMaking.Row,
                _useIcebergOrdersRow,
                icbgVisibleSizeRow.RadioGroup.Row,
                _overfillManagementRow,
            });
            SetBackgroundColor(_marketMakingSuperGroup.ChildRows, Level2Color);
            SetBackgroundColor(_overfillManagementRow.ChildRows, Level3Color);


            _superGroups = new[]
            {
                _strategyPropertiesSuperGroup,
                _marketTakingSuperGroup,
                _marketMakingSuperGroup,
            };

            _view.Rows.Add(_strategyPropertiesSuperGroup);
            _view.Rows.Add(_buysSellsTabsRow);
            _view.Rows.Add(_marketTakingSuperGroup);
            _view.Rows.Add(_marketMakingSuperGroup);

            foreach (var group in _superGroups)
            {
                group.ContextHelpRequested += handleContextHelpRequested;
            }

            // Replaces the empty container from the field initializer. From here on, UpdateView,
            // updateUndoState and the subscribe methods reach these presenters.
            _rowPresenters = new RowPresenterContainer<Aggregation.Leg>(new IRowPresenter<Aggregation.Leg>[]
            {
                legOffsetRow,
                isShortActionRow,
                workingThresholdRow,
                legOffsetRowMarketMaking,
                hedgeTypeRadioGroup,
                icbgVisibleSizeRow.Presenter,
            });

            // Collapsed state is applied after all group rows are in the grid.
            applyVisualSettings();
            IndentHeaderCells(_preferredOrderTypeRow.ChildRows, 1);
            IndentHeaderCells(icbgVisibleSizeRow.RadioGroup.Row, 1);
            IndentHeaderCells(_overfillManagementRow.ChildRows, 1);
            _view.ResumeGridLayout();

            // Hooked to the grid's shared color picker, so the symbol color choices come from and
            // go back to the owner through the raise methods.
            _view.ColorPicker.PopupShowing += handleColorPickerPrePopup;
            _view.ColorPicker.Closed += handleColorPickerClosed;
        }

        /// <summary>
        /// Enables the market-making distribution cells for each leg column and re-evaluates the
        /// iceberg cells. When the mode is on but the model cannot avoid overfills, only the Avoid
        /// option is disabled, and Accept and Preserve Queue Position stay usable. Otherwise the
        /// whole overfill group follows enabled.
        /// </summary>
        private void setUseMarketMakingGroupEnabled(bool enabled, bool avoidOverfillsEnabled)
        {
            for (var columnIndex = 1; columnIndex < _view.Columns.Count; columnIndex++)
            {
                ((ControlHostCell)_marketMakingTradingDistributionRow.Cells[columnIndex]).Enabled = enabled;
                updateIcebergOptionsEnabled(columnIndex, GetLeg(columnIndex));
            }
            if (enabled && !avoidOverfillsEnabled)
            {
                foreach (SingleRadioOptionRow row in _overfillManagementRow.ChildRows)
                {
                    ((ControlHostCell)row.GetSpannedCell(1)).Enabled = !Equals(row.RadioValue, Aggregation.OverfillManagement.Avoid);
                }
            }
            else
            {
                _overfillManagementRadioGroup[1].SetEnabled(enabled);
            }
        }

        #region private variables

        private Aggregation.Model _model;
        private SymbolModelPresenterSettingsBase _settings;

        private VerticalGridControl _view;
        /// <summary>
        /// One bit per leg at 1 &lt;&lt; legIndex, rebuilt by UpdateView and updated by
        /// handleModelLegChanged. Nonzero Data marks the market-making group dirty.
        /// </summary>
        private BitVector32 _marketMakingTradingDistributionChangeMask;
        private BitVector32 _marketMakingUseIcebergOrdersChangeMask;
        private ToolTip _toolTip;

        /// <summary>
        /// Starts empty so the subscribe and dirty-check methods have a container before
        /// initializeView replaces it.
        /// </summary>
        private RowPresenterContainer<Aggregation.Leg> _rowPresenters = new RowPresenterContainer<Aggregation.Leg>(new IRowPresenter<Aggregation.Leg>[0]);

        private NumericHelper _timeoutNumeric;
        /// <summary>
        /// Set only while NormalizeMarketTakingDistributions runs from the market-taking cell
        /// handler.
        /// </summary>
        private bool _normalizingMarketTakingDistributions;

        #endregion

        #region Constants

        private const string TAB_TEXT_BUYS = "Buys";
        private const string TAB_TEXT_SELLS = "Sells";
        /// <summary>
        /// Matches the order in which initializeView adds the tabs.
        /// </summary>
        private const int TAB_INDEX_BUYS = 0;

        #endregion

        #region Widgets

        /// <summary>
        /// The three super groups, kept together so initializeView can hook context help on each.
        /// </summary>
        private SuperGroupRow[] _superGroups;

        #region Strategy Properties

        private SuperGroupRow _strategyPropertiesSuperGroup;
        private Row _sizeRow;
        private Row _symbolColorRow;
        private Row _separateSettingsCheckRow;

        #endregion

        #region Buys and Sells

        private TabStripRow _buysSellsTabsRow;

        #endregion

        #region Market taking

        private SuperGroupRow _marketTakingSuperGroup;
        private Row _marketTakingTradingDistributionRow;
        private Row _timeoutRow;
        private RadioButtonRow _preferredOrderTypeRow;
        private RadioButtonRowController _preferredOrderTypeRadioGroup;

        #endregion

        #region Market making

        private SuperGroupRow _marketMakingSuperGroup;
        private RowUndoButtonPolicy _marketMakingPolicy;
        private Row _useMarketMakingModeRow;
        private Row _marketMakingTradingDistributionRow;
        private Row _useIcebergOrdersRow;
        private RadioButtonRow _overfillManagementRow;
        private RadioButtonRowController _overfillManagementRadioGroup;

        #endregion

        #endregion
    }
}
