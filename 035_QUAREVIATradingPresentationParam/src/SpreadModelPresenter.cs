/*
 * Presents a spread strategy model as a vertical grid with one caption column plus one column per
 * leg, and keeps the grid and the model in step in both directions. Setting Model validates the
 * new model, moves the model subscriptions over to it and rebuilds every cell through UpdateView.
 * UpdateView fills the grid with grid events detached, then reattaches them and applies the saved
 * collapse and unit settings. Model and leg change events come back through
 * handleModelPropertyChanged and handleModelLegChanged, which rewrite only the affected cells and
 * per-leg change bits; those bits decide whether each group with an undo button is dirty.
 * SetSettings must run before a model is assigned, because UpdateView reads the settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Spread;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;
using QUAREVIA.Trading.ParametersContract;

using Spread = QUAREVIA.Trading.Parameters.Spread;
using Utility = QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Trading.Presentation.Parameters
{
	public sealed partial class SpreadModelPresenter
		: SymbolModelPresenter
		, ISpreadContext
		, RowPresenters.IColumnNumericFormatter<decimal>
	{
		//
		// This is the maximal number of legs in a spread at which one can turn
		// proportional execution mode on.
		// 

		private const int MAX_LEGS_FOR_PROPORTION_ADJUSTMENT_IN_LOTS = 2;

		//
		// This is the maximal number of WORKING legs in a spread at which working
		// legs CAN turn proportional execution mode on, if the total number of legs
		// is greater than MAX_LEGS_FOR_PROPORTION_ADJUSTMENT_IN_LOTS.
		// 

		private const int MAX_WORKING_LEGS_FOR_PROPORTION_ADJUSTMENT_IN_LOTS = 1;

		//
		// Help context constants.
		// 

		private const ulong SPREAD_TRADING_PARAMETERS_DLG_HELP_CONTEXT = 167212;
		private const ulong SPREAD_PROPERTIES_HELP_CONTEXT = 167213;
		private const ulong HOW_TO_WORK_HELP_CONTEXT = 167214;
		private const ulong IF_INCOMPLETE_HELP_CONTEXT = 167215;
		private const ulong MESSAGING_HELP_CONTEXT = 167216;
		private const ulong PROPORTIONAL_EXECUTION_HELP_CONTEXT = 167217;
		private const ulong QUEUE_HOLDERS_HELP_CONTEXT = 167218;

		//
		// This is the presentation text we use when we want to indicate the value
		// is "default", that is, whatever is defined by the server.
		// 

		private const string DEFAULT_VALUE = "Default";

		//
		// This is the presentation text we use when we want to indicate the value
		// is "off".
		// 

		private const string PRIMARY_BIFURCATION_ZERO = "Off";

		//
		// This is the presentation text we use when we want to indicate the value
		// is "off".
		// 

		private const string SENSITIVITY_CHANNEL_INFINITY = "Off";

		// ########################################
		// # Methods and properties
		// ########################################

		public Spread.Model Model
		{
			[DebuggerStepThrough]
			get
			{
				return _model;
			}
			set
			{
				// Verification comes first, so a null or leg-less model throws here and the
				// previous model stays attached and subscribed.
				Spread.Model model = verifyModel(value);
				// Detaching from the old model before the swap stops its later events from
				// updating this grid; UpdateView then fills the grid from the new model before
				// that model's events are subscribed.
				unsubscribeModel();
				_model = model;
				UpdateView();
				subscribeModel();
			}
		}

		/// <summary>
		/// Construct a view of the specified strategy model.
		/// </summary>
		/// <param name="spreadModel"> Spread strategy model to view. </param>
		/// <exception cref="ArgumentNullException"> The spread model is null. </exception>
		/// <exception cref="NotSupportedException"> The spread model has no legs. </exception>
		public SpreadModelPresenter(Spread.Model spreadModel, ISettingsBag settings)
		{
			// The model is checked before any controls are built, so a bad argument fails without
			// creating the grid. Settings are set before Model is assigned, because the assignment
			// runs UpdateView, which reads them.
			verifyModel(spreadModel);
			SetSettings(settings);
			initializeView();
			Model = spreadModel;
		}

		/// <summary>
		/// Creates an instance of the View initially w/o a Model
		/// </summary>
		public SpreadModelPresenter()
		{
			// Leaves both the model and the settings unset; SetSettings and then Model must be
			// called before UpdateView, which dereferences both.
			initializeView();
		}

		public void SetSettings(ISettingsBag settingsBag)
		{
			// Unhooking the previous settings wrapper stops a replaced settings bag from still
			// raising ChangesAvailable on this presenter.
			if (_settings != null)
				_settings.Changed -= RaiseChangesAvailable;

			// Each call wraps the bag in a new SpreadModelPresenterSettings, whose Changed event
			// is forwarded as ChangesAvailable.
			_settings = new SpreadModelPresenterSettings(Utility.QUAREVIAUtils.EnsureArgumentNotNull(settingsBag, "settingsBag"));
			_settings.Changed += RaiseChangesAvailable;
		}

		public override void AcceptVisitor(ISymbolModelPresenterVisitor visitor)
		{
			Utility.QUAREVIAUtils.VerifyArgumentNotNull(visitor, "visitor");
			// Double dispatch: the visitor receives the concrete SpreadModelPresenter type.
			visitor.Visit(this);
		}

		// ########################################
		// # Overridden methods
		// ########################################

		/// <summary>
		/// Release the resources used by the View.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					// Model events are detached before the grid is disposed, so the handlers that
					// write cells are not left attached to a disposed grid.
					unsubscribeModel();
					_view.Dispose();
					// The parameterless constructor never calls SetSettings, so _settings is null
					// until it is.
					if (_settings != null)
						_settings.Changed -= RaiseChangesAvailable;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		protected override int GetLegIndex(int columnIndex)
		{
			// Column 0 holds the row captions, so the base class gets the column index minus one.
			return getLegIndex(columnIndex);
		}

		// ########################################
		// # ISpreadContext interface
		// ########################################

		/// <summary>
		/// Gets the symbol model being visualized.
		/// </summary>
		public override ISymbolModel SymbolModel
		{
			get
			{
				// Returns the same instance as Model, typed as the interface; it is null until a
				// model is assigned.
				return _model;
			}
		}

		public override Control View
		{
			get
			{
				return _view;
			}
		}

		public override ulong HelpContext
		{
			[DebuggerStepThrough]
			get
			{
				return SPREAD_TRADING_PARAMETERS_DLG_HELP_CONTEXT;
			}
		}

		NumericHelper ISpreadContext.Numeric
		{
			get
			{
				return Numeric;
			}
		}

		bool ISpreadContext.HasOnlyOneWorkingLeg
		{
			get
			{
				// True only when exactly one leg is working; zero working legs or several give
				// false.
				return _model.WorkingLegsCount == 1;
			}
		}

		public Spread.Leg GetLeg(int columnIndex)
		{
			// columnIndex is a grid column, not a leg index: column 1 maps to Legs[0].
			return _model.Legs[getLegIndex(columnIndex)];
		}

		internal static Spread.Leg GetLeg(LegCollectionBase<Spread.Leg> legs, int columnIndex)
		{
			// The same column-to-leg mapping, for callers that hold a leg collection but no
			// presenter instance.
			return legs[getLegIndex(columnIndex)];
		}

		internal static int GetColumnIndex(Spread.Leg leg)
		{
			// Maps the leg's own Index to its grid column; for example, a leg at index 2 is shown
			// in column 3.
			return getColumnIndex(leg.Index);
		}

		// ########################################
		// # Other internal methods
		// ########################################

		private string formatNumber<T>(T? value)
			where T : struct, IFormattable
		{
			// A null value, meaning the server default, is shown as the Default text; any other
			// value is formatted by Numeric.
			return value.HasValue ? Numeric.Format(value.Value) : DEFAULT_VALUE;
		}

		private string formatPrimaryBifurcation(uint? primaryBifurcation)
		{
			// Zero is shown as Off, null as Default through formatNumber, and anything else as its
			// number; handlePrimaryBifurcationCellValueChanged parses these same texts back.
			return primaryBifurcation == 0u ? PRIMARY_BIFURCATION_ZERO : this.formatNumber(primaryBifurcation);
		}

		private string formatSensitivityChannel(uint? sensitivityChannel)
		{
			// The infinity sentinel from Leg is shown as Off; when Off is typed, the cell handler
			// stores uint.MaxValue.
			return sensitivityChannel == Leg.SensitivityChannelInfinity ? SENSITIVITY_CHANNEL_INFINITY : this.formatNumber(sensitivityChannel);
		}

		private static Spread.Model verifyModel(Spread.Model model)
		{
			Utility.QUAREVIAUtils.VerifyArgumentNotNull(model, "model");
			// Leg-less models are refused because the grid needs at least one leg column, and the
			// handlers index Legs directly.
			if (model.Legs.Count == 0)
				throw new NotSupportedException("Model with no legs is not supported.");
			return model;
		}

		public override void UpdateView()
		{
			// Grid events are detached while cells are written, so that programmatic writes are
			// not pushed back into the model as user edits; they are reattached before
			// applyVisualSettings.
			unsubscribeGridEvents();

			// Layout stays suspended for the whole refresh and resumes at the end, so the grid is
			// laid out once.
			_view.SuspendGridLayout();

			// Columns are brought to the leg count first, because every later step indexes cells
			// by leg column.
			updateLegColumns();

			// Update strategy color.

			_symbolColorRow.GetSpannedCell(1).Value = new ColorPick(_model.SymbolColor);
			// An empty model color hides the color row; a color that is set also becomes the
			// grid's dirty-mark color.
			_symbolColorRow.Visible = (!_model.SymbolColor.IsEmpty);
			if (_symbolColorRow.Visible)
				_view.DirtyMarkColor = _model.SymbolColor;

			// Overfill management mode.
			updateOverfillManagement();

			// Skip partially filled orders.

			_skipSecondaryPriceAdjustmentRow.GetSpannedCell(1).Value = _model.SkipSecondaryPriceAdjustment;

			// Rounding mode.

			_roundingModeRadioGroup[1].Value = _model.RoundingMode;

			// Update legs.

			updateLegs();

			// These two read all legs at once, so they run after the per-leg loop rather than
			// inside it.
			updateProportionAdjustmentModeRowEnabled();
			updateRoundingModeEnabled();

			// Update strategy enablement rules.

			bool fillKillEnabled = _model.SpreadEnablements.FillKillPatternsEnabled;
			// The FAK and FOK options are shown only when the model's enablement flags allow
			// fill-and-kill patterns.
			setWatchedOrderTypeFakFokRowsVisible(fillKillEnabled);

			subscribeGridEvents();
			// Runs after subscribeGridEvents so that restoring a saved %/Lots choice goes through
			// handleProportionAdjustmentRadioOptionChanged, which rewrites the fill size cell in
			// the chosen unit; updateLegs starts every radio on %.
			applyVisualSettings();

			_view.ResumeGridLayout();
		}

		private void updateLegColumns()
		{
			// Keeps one caption column plus one column per leg. Example: with five grid columns
			// and a two-leg model, the loop removes columns until three remain; with two columns
			// and a three-leg model, two columns are appended below.
			ColumnCollection viewColumns = _view.Columns;
			Spread.LegCollection modelLegs = _model.Legs;
			// Remove unnecessary columns.
			while (viewColumns.Count - 1 > modelLegs.Count)
			{
				viewColumns.RemoveAt(viewColumns.Count - 1);
			}

			// Update columns.

			for (int modelIndex = 0; modelIndex < modelLegs.Count; modelIndex++)
			{
				Spread.Leg modelLeg = modelLegs[modelIndex];
				int viewIndex = getColumnIndex(modelIndex);
				if (viewIndex < viewColumns.Count)
				{
					// Existing columns widen to fit the leg's volume digits: 7 digits give 0.75 ×
					// 8 = 6 em, which is used only if it is wider than LegColumnWidth. Appended
					// columns start at LegColumnWidth and get the digit-based width on the next
					// refresh.
					float legColumnWidth = Math.Max(LegColumnWidth.Value, 0.75f * (modelLeg.VolumeFormat.DigitsCount + 1));
					viewColumns[viewIndex].UpdateWidth(new ColumnWidth(legColumnWidth, ColumnWidthUnit.Em));
					viewColumns[viewIndex].Caption = modelLeg.DisplayName;
				}
				else
				{
					viewColumns.Add(new Column(modelLeg.DisplayName, LegColumnWidth));
				}
			}
		}

		private void updateOverfillManagement()
		{
			OverfillManagement modelOverfillManagement = _model.OverfillManagement;
			// None is shown as an unchecked box, and the radio then shows AutoHedge, so a
			// selection exists when the box is checked again.
			var overfillManagementChecked = modelOverfillManagement != OverfillManagement.None;
			_overfillManagementRadioGroup[1].Value = overfillManagementChecked ? modelOverfillManagement : OverfillManagement.AutoHedge;
			_overfillManagementRow.GetSpannedCell(1).Value = overfillManagementChecked;

			// The checkbox is usable only with at least one working leg and no fill-kill leg; the
			// options also need the box to be checked.
			var checkBoxEnabled = _model.WorkingLegsCount > 0 && !_model.Legs.HasFillKillLeg();
			setOverfillManagementCellsEnabled(1, checkBoxEnabled, checkBoxEnabled && overfillManagementChecked);
		}

		private void updateLegs()
		{
			Spread.LegCollection modelLegs = _model.Legs;
			// A spread with no working legs counts as read-only here, and this decides whether the
			// FAK/FOK cells are enabled.
			var readOnly = _model.WorkingLegsCount == 0;

			// All change masks restart empty and are rebuilt below from the ShouldSerialize
			// results, one bit per leg (bit 1 << legIndex), so a mask can tell apart legs 0 to 31.
			_sensitivityChannelChangeMask = new BitVector32();
			_farFromMarketOrderActionChangeMask = new BitVector32();
			_deltaThresholdChangeMask = new BitVector32();
			_correctionPeriodChangeMask = new BitVector32();
			_proportionAdjustmentChangeMask = new BitVector32();
			_priceLadderMinSizeChangeMask = new BitVector32();
			_priceLadderMaxSizeChangeMask = new BitVector32();
			_passiveLevelsNumberChangeMask = new BitVector32();
			_priceLevelDistanceChangeMask = new BitVector32();
			_incompleteTimeoutChangeMask = new BitVector32();
			_replaceOrderChangeMask = new BitVector32();
			_replaceOrderTypeChangeMask = new BitVector32();
			_replaceOrderSlipTicksChangeMask = new BitVector32();
			_monitorDOMThresholdChangeMask = new BitVector32();

			// Set inside the loop only when exactly one leg is working; otherwise it stays -1.
			_theOnlyWorkingLegColumnIndex = -1;

			for (int modelIndex = 0; modelIndex < modelLegs.Count; modelIndex++)
			{
				Spread.Leg modelLeg = modelLegs[modelIndex];
				int viewIndex = getColumnIndex(modelIndex);

				if (modelLeg.Working && _model.WorkingLegsCount == 1)
					_theOnlyWorkingLegColumnIndex = viewIndex;

				// Size.

				_sizeRow.Cells[viewIndex].Value = Numeric.Format(modelLeg.Size);

				// Work.

				_workingRow.Cells[viewIndex].Value = modelLeg.Working;

				// Complete with.

				var legViewOrderType = new LegOrderTypeView(modelLeg.WatchedOrderType, modelLeg.InitialOffset != Leg.InitialOffsetDefault);
				// The radio shows LMT with offset when a Limit leg has a non-default initial
				// offset, because the model stores only the order type and the offset.
				_orderTypesRadioGroup[viewIndex].Value = legViewOrderType;
				// Passing readOnly means the FAK/FOK options are enabled only while no leg is
				// working; when they are disabled, a FAK or FOK selection is switched back to LMT.
				setWatchedOrderTypeFakFokCellsEnabled(viewIndex, readOnly);

				// Offset.

				_initialOffsetRow.Cells[viewIndex].Value = Numeric.Format(legViewOrderType.WithOffset ? modelLeg.InitialOffset : Leg.InitialOffsetDefault);
				// Without the offset option, the cell shows the default offset and is disabled.
				setInitialOffsetCellEnabled(viewIndex, legViewOrderType.WithOffset);

				// Primary bifurcation.

				_primaryBifurcationRow.Cells[viewIndex].Value = formatPrimaryBifurcation(modelLeg.PrimaryBifurcation);

				// Volume multiplier.

				_volumeMultiplierRow.Cells[viewIndex].Value = Numeric.Format(getObservedVolumeMultiplier(modelLeg));

				// Sensitivity channel.

				_sensitivityChannelRow.Cells[viewIndex].Value = formatSensitivityChannel(modelLeg.SensitivityChannel);
				// A set bit means the leg's ShouldSerialize method reports a non-default value;
				// updateUndoState ORs these masks into each group's dirty flag.
				_sensitivityChannelChangeMask[1 << modelIndex] = modelLeg.ShouldSerializeSensitivityChannel();

				// DBNull stands for the Default radio option, whose value initializeView sets to
				// DBNull.Value.
				_farFromMarketOrderActionRadioGroup[viewIndex].Value = modelLeg.FarFromMarketMode.HasValue ? modelLeg.FarFromMarketMode.Value : (object)DBNull.Value;
				_farFromMarketOrderActionChangeMask[1 << modelIndex] = modelLeg.ShouldSerializeFarFromMarketMode();

				// Delta threshold.

				_deltaThresholdRow.Cells[viewIndex].Value = this.formatNumber(modelLeg.DeltaThreshold);
				_deltaThresholdChangeMask[1 << modelIndex] = modelLeg.ShouldSerializeDeltaThreshold();

				// Correction Period.

				_correctionPeriodRow.Cells[viewIndex].Value = this.formatNumber(modelLeg.CorrectionPeriod);
				_correctionPeriodChangeMask[1 << modelIndex] = modelLeg.ShouldSerializeCorrectionPeriod();

				// The mode checkbox reflects one model-wide flag, so every leg column shows the
				// same value.
				_proportionAdjustmentModeRow.Cells[viewIndex].Value = isProportionAdjustmentModeChecked(_model);

				// Proportional adjustment

				_proportionAdjustmentRow.Cells[viewIndex].Value = Numeric.Format(modelLeg.ProportionAdjustment);
				_proportionAdjustmentChangeMask[1 << modelIndex] = modelLeg.ShouldSerializeProportionAdjustment();
				// Every leg's unit radio starts on % (true), which matches the percent written to
				// the cell above; applyVisualSettings later switches the legs that were saved as
				// Lots.
				_proportionAdjustmentRadioGroup[viewIndex].Value = true;
				updateProportionalAdjustmentCellsEnabled(viewIndex);

				// Queue holders min size.

				_priceLadderMinSizeRow.Cells[viewIndex].Value = Numeric.Format(modelLeg.PriceLadderMinSize);
				_priceLadderMinSizeChangeMask[1 << modelIndex] = modelLeg.ShouldSerializePriceLadderMinSize();

				// Queue holders max size.

				_priceLadderMaxSizeRow.Cells[viewIndex].Value = Numeric.Format(modelLeg.PriceLadderMaxSize);
				_priceLadderMaxSizeChangeMask[1 << modelIndex] = modelLeg.ShouldSerializePriceLadderMaxSize();

				// Passive levels number.

				_passiveLevelsNumberRow.Cells[viewIndex].Value = Numeric.Format(modelLeg.PassiveLevelsNumber);
				_passiveLevelsNumberChangeMask[1 << modelIndex] = modelLeg.ShouldSerializePassiveLevelsNumber();

				// Price level distance.

				_priceLevelDistanceRow.Cells[viewIndex].Value = Numeric.Format(modelLeg.PriceLevelDistance);
				_priceLevelDistanceChangeMask[1 << modelIndex] = modelLeg.ShouldSerializePriceLevelDistance();
				// Queue holder cells are disabled for legs that use multi-level DOM;
				// handleModelLegChanged repeats this when DomUsageMode changes.
				setColumnCellsEnabled(_queueHoldersSuperGroup.ChildRows, viewIndex, !modelLeg.MultiLevelsDomUsage);

				// Replace order.

				_replaceOrderRow.Cells[viewIndex].Value = modelLeg.ReplaceOrder;
				_replaceOrderChangeMask[1 << modelIndex] = modelLeg.ShouldSerializeReplaceOrder();

				// Replace order timeout.

				_incompleteTimeoutRow.Cells[viewIndex].Value = Numeric.Format(modelLeg.IncompleteTimeout);
				_incompleteTimeoutChangeMask[1 << modelIndex] = modelLeg.ShouldSerializeIncompleteTimeout();
				setIncompleteTimeoutCellEnabled(viewIndex, isIncompleteTimeoutCellEnabled(modelLeg));

				// Slip ticks + size.

				_replaceOrderSlipTicksRow.Cells[viewIndex].Value = Numeric.Format(modelLeg.ReplaceOrderSlipTicks);
				_replaceOrderSlipTicksChangeMask[1 << modelIndex] = modelLeg.ShouldSerializeReplaceOrderSlipTicks();

				// Method.

				_replaceOrderSlipTicksRadioGroup[viewIndex].Value = modelLeg.ReplaceOrderType;
				_replaceOrderTypeChangeMask[1 << modelIndex] = modelLeg.ShouldSerializeReplaceOrderType();

				// Monitor DOM threshold.

				_monitorDOMThresholdRow.Cells[viewIndex].Value = modelLeg.MonitorDOMThreshold;
				// _monitorDOMThresholdChangeMask is reset with the other masks above.
				_monitorDOMThresholdChangeMask[1 << modelIndex] = modelLeg.ShouldSerializeMonitorDOMThreshold();
				setReplaceOrderGroupDetailCellsEnabled(viewIndex, modelLeg.ReplaceOrder, modelLeg.MonitorDOMThreshold);

				updateLegCellsVisibility(modelIndex);
			}

			// Row presenters get the leg collection after the built-in rows are filled, and
			// updateUndoState then reads their ShouldSerializeValues results.
			_rowPresenters.SetModel(_model.Legs);
			updateUndoState();
		}

		private void updateLegCellsVisibility(int legIndex)
		{
			// Shows only the cells that apply to one leg. Example: a non-working LMT leg of size 3
			// shows Work, the order types, offset and volume multiplier, but hides messaging,
			// queue holders and primary bifurcation; a leg of size 0 shows none of these cells.
			var readOnly = _model.WorkingLegsCount == 0;

			var modelLeg = _model.Legs[legIndex];
			int viewIndex = getColumnIndex(legIndex);

			var sizeNotZero = (modelLeg.Size != 0d);
			var isMarketType = (modelLeg.WatchedOrderType == LegOrderType.Market);
			// The sole working leg loses its order type, offset, multiplier, proportion and
			// replace-order cells.
			var theOnlyWorkingLeg = modelLeg.Working && _model.WorkingLegsCount == 1;

			_workingRow.Cells[viewIndex].Visible = sizeNotZero;
			_orderTypesRadioGroup[viewIndex].SetVisible(!theOnlyWorkingLeg && sizeNotZero);
			_initialOffsetRow.Cells[viewIndex].Visible = !theOnlyWorkingLeg && sizeNotZero;
			_primaryBifurcationRow.Cells[viewIndex].Visible = modelLeg.Working && sizeNotZero;
			_volumeMultiplierRow.Cells[viewIndex].Visible = !theOnlyWorkingLeg && sizeNotZero;

			setMessagingGroupCellsVisible(viewIndex, modelLeg.Working && sizeNotZero);
			// Proportion cells are also hidden while no leg is working.
			setProportionAdjustmentGroupCellsVisible(viewIndex, !theOnlyWorkingLeg && !readOnly && sizeNotZero);
			setQueueHoldersGroupCellsVisible(viewIndex, modelLeg.Working && sizeNotZero);
			// Replace-order cells are hidden for market-order legs.
			setReplaceOrderGroupCellsVisible(viewIndex, !theOnlyWorkingLeg && !isMarketType && sizeNotZero);
		}

		private void updateUndoState()
		{
			// A group is dirty when any leg has a bit set in one of the group's masks, or when a
			// row presenter inside the group has values to serialize.
			_messagingSuperGroup.IsDirty =
				(_sensitivityChannelChangeMask.Data |
				_farFromMarketOrderActionChangeMask.Data |
				_deltaThresholdChangeMask.Data |
				_correctionPeriodChangeMask.Data) != 0 ||
				_minSizeIncPresenter.Presenter.ShouldSerializeValues();

			// Proportional execution also counts the model-wide AlignToStrategyLots setting.
			_proportionExecutionSuperGroup.IsDirty =
				_proportionAdjustmentChangeMask.Data != 0 ||
				_model.ShouldSerializeAlignToStrategyLots();

			_queueHoldersSuperGroup.IsDirty = (
				_priceLadderMinSizeChangeMask.Data |
				_priceLadderMaxSizeChangeMask.Data |
				_passiveLevelsNumberChangeMask.Data |
				_priceLevelDistanceChangeMask.Data) != 0;

			_ifIncompleteSuperGroup.IsDirty =
				(_incompleteTimeoutChangeMask.Data |
				_replaceOrderChangeMask.Data |
				_replaceOrderTypeChangeMask.Data |
				_replaceOrderSlipTicksChangeMask.Data
				| _monitorDOMThresholdChangeMask.Data) != 0 ||
				_replaceOrderDOMThresholdPresenter.Presenter.ShouldSerializeValues();
		}

		private void applyVisualSettings()
		{
			_view.SuspendGridLayout();
			try
			{
				// Restores each group row's collapsed state; rows with no saved value keep their
				// current state.
				_view.Rows.IterateForward(new ForEachGroupRow(row =>
				{
					var collapsed = _settings.GetRowCollapsed(row);

					if (collapsed.HasValue)
						row.Collapsed = collapsed.Value;
				}));
			}
			finally
			{
				_view.ResumeGridLayout();
			}

			// Restores the per-leg % or Lots choice; the radio value is true for %, so the saved
			// in-lots flag is negated.
			var legs = _model.Legs;
			for (int modelIndex = 0; modelIndex < legs.Count; modelIndex++)
			{
				var modelLeg = legs[modelIndex];

				var legViewWithUnits = _settings.GetProportionAdjustmentInLots(modelLeg);

				_proportionAdjustmentRadioGroup[getColumnIndex(modelIndex)].Value = !legViewWithUnits;
			}
		}

		// ########################################
		// # View event subscription
		// ########################################

		private void subscribeGridEvents()
		{
			// Every subscription here needs its mirror in unsubscribeGridEvents, because
			// UpdateView detaches and reattaches the whole set on each refresh, and an event
			// handler added twice runs twice.
			_view.RowStateChanged += handleRowStateChanged;
			_messagingPolicy.UndoRequested += handleMessagingUndoRequested;
			_proportionExecutionPolicy.UndoRequested += handleProportionExecutionUndoRequested;
			_ifIncompletePolicy.UndoRequested += handleIfIncompleteGroupUndoRequested;
			_queueHoldersPolicy.UndoRequested += handleQueueHoldersUndoRequested;
			// Text rows forward CellValueChanging straight to RaiseChangesAvailable, separately
			// from the CellValueChanged handlers that write to the model.
			_sizeRow.CellValueChanging += RaiseChangesAvailable;
			_initialOffsetRow.CellValueChanging += RaiseChangesAvailable;
			_primaryBifurcationRow.CellValueChanging += RaiseChangesAvailable;
			_volumeMultiplierRow.CellValueChanging += RaiseChangesAvailable;
			_sensitivityChannelRow.CellValueChanging += RaiseChangesAvailable;
			_deltaThresholdRow.CellValueChanging += RaiseChangesAvailable;
			_correctionPeriodRow.CellValueChanging += RaiseChangesAvailable;
			_proportionAdjustmentRow.CellValueChanging += RaiseChangesAvailable;
			_priceLadderMinSizeRow.CellValueChanging += RaiseChangesAvailable;
			_priceLadderMaxSizeRow.CellValueChanging += RaiseChangesAvailable;
			_priceLevelDistanceRow.CellValueChanging += RaiseChangesAvailable;
			_passiveLevelsNumberRow.CellValueChanging += RaiseChangesAvailable;
			_incompleteTimeoutRow.CellValueChanging += RaiseChangesAvailable;
			_replaceOrderSlipTicksRow.CellValueChanging += RaiseChangesAvailable;

			_rowPresenters.ChangesAvailable += RaiseChangesAvailable;

			_symbolColorRow.CellValueChanged += handleSymbolColorCellValueChanged;
			_overfillManagementRow.CellValueChanged += handleOverfillManagementCellValueChanged;
			_overfillManagementRadioGroup.RadioOptionChanged += handleOverfillManagementRadioOptionChanged;
			_skipSecondaryPriceAdjustmentRow.CellValueChanged += handleSkipSecondaryPriceAdjustmentCellValueChanged;
			_sizeRow.CellValueChanged += handleSizeCellValueChanged;
			_roundingModeRadioGroup.RadioOptionChanged += handleRoundingModeRadioOptionChanged;
			_workingRow.CellValueChanged += handleWorkingCellValueChanged;
			_orderTypesRadioGroup.RadioOptionChanged += handleOrderTypesRadioOptionChanged;
			_initialOffsetRow.CellValueChanged += handleInitialOffsetCellValueChanged;
			_primaryBifurcationRow.CellValueChanged += handlePrimaryBifurcationCellValueChanged;
			_volumeMultiplierRow.CellValueChanged += handleVolumeMultiplierCellValueChanged;
			_sensitivityChannelRow.CellValueChanged += handleSensitivityChannelCellValueChanged;
			_farFromMarketOrderActionRadioGroup.RadioOptionChanged += handleFarFromMarketOrderActionRadioOptionChanged;
			_deltaThresholdRow.CellValueChanged += handleDeltaThresholdCellValueChanged;
			_correctionPeriodRow.CellValueChanged += handleCorrectionPeriodCellValueChanged;
			_proportionAdjustmentModeRow.CellValueChanged += handleProportionAdjustmentModeCellValueChanged;
			_proportionAdjustmentRow.CellValueChanged += handleProportionAdjustmentCellValueChanged;
			_proportionAdjustmentRadioGroup.RadioOptionChanged += handleProportionAdjustmentRadioOptionChanged;
			_priceLadderMinSizeRow.CellValueChanged += handlePriceLadderMinSizeCellValueChanged;
			_priceLadderMaxSizeRow.CellValueChanged += handlePriceLadderMaxSizeCellValueChanged;
			_priceLevelDistanceRow.CellValueChanged += handlePriceLevelDistanceCellValueChanged;
			_passiveLevelsNumberRow.CellValueChanged += handlePassiveLevelsNumberCellValueChanged;
			_replaceOrderRow.CellValueChanged += handleReplaceOrderCellValueChanged;
			_incompleteTimeoutRow.CellValueChanged += handleIncompleteTimeoutCellValueChanged;
			_replaceOrderSlipTicksRow.CellValueChanged += handleReplaceOrderSlipTicksCellValueChanged;
			_replaceOrderSlipTicksRadioGroup.RadioOptionChanged += handleReplaceOrderSlipTicksRadioOptionChanged;
			_monitorDOMThresholdRow.CellValueChanged += handleMonitorDOMThresholdCellValueChanged;

			// Mouse wheel handlers change the leg directly; the new value reaches the cell through
			// the leg change event handled in handleModelLegChanged.
			_sizeRow.CellMouseWheel += handleSizeCellMouseWheel;
			_initialOffsetRow.CellMouseWheel += handleInitialOffsetCellMouseWheel;
			_primaryBifurcationRow.CellMouseWheel += handlePrimaryBifurcationCellMouseWheel;
			_volumeMultiplierRow.CellMouseWheel += handleVolumeMultiplierCellMouseWheel;
			_sensitivityChannelRow.CellMouseWheel += handleSensitivityChannelCellMouseWheel;
			_deltaThresholdRow.CellMouseWheel += handleDeltaThresholdCellMouseWheel;
			_correctionPeriodRow.CellMouseWheel += handleCorrectionPeriodCellMouseWheel;
			_proportionAdjustmentRow.CellMouseWheel += handleProportionAdjustmentCellMouseWheel;
			_priceLadderMinSizeRow.CellMouseWheel += handlePriceLadderMinSizeRowCellMouseWheel;
			_priceLadderMaxSizeRow.CellMouseWheel += handlePriceLadderMaxSizeRowCellMouseWheel;
			_priceLevelDistanceRow.CellMouseWheel += handlePriceLevelDistanceCellMouseWheel;
			_passiveLevelsNumberRow.CellMouseWheel += handlePassiveLevelsNumberCellMouseWheel;
			_incompleteTimeoutRow.CellMouseWheel += handleIncompleteTimeoutCellMouseWheel;
			_replaceOrderSlipTicksRow.CellMouseWheel += handleReplaceOrderSlipTicksCellMouseWheel;

			// Row presenters attach their own view handlers; their ChangesAvailable event is
			// hooked above.
			_rowPresenters.SubscribeToView();
		}

		private void handleRowStateChanged(object sender, RowStateChangedEventArgs args)
		{
			// Saves each group's collapsed state as the user toggles it, so applyVisualSettings
			// can restore it; only collapse changes are stored.
			if (args.IsCollapsedChanged)
				_settings.SetRowCollapsed(args.Row, ((GroupRowBase)args.Row).Collapsed);
		}

		private void unsubscribeGridEvents()
		{
			_view.RowStateChanged -= handleRowStateChanged;
			_messagingPolicy.UndoRequested -= handleMessagingUndoRequested;
			_proportionExecutionPolicy.UndoRequested -= handleProportionExecutionUndoRequested;
			_ifIncompletePolicy.UndoRequested -= handleIfIncompleteGroupUndoRequested;
			_queueHoldersPolicy.UndoRequested -= handleQueueHoldersUndoRequested;
			_sizeRow.CellValueChanging -= RaiseChangesAvailable;
			_initialOffsetRow.CellValueChanging -= RaiseChangesAvailable;
			_primaryBifurcationRow.CellValueChanging -= RaiseChangesAvailable;
			_volumeMultiplierRow.CellValueChanging -= RaiseChangesAvailable;
			_sensitivityChannelRow.CellValueChanging -= RaiseChangesAvailable;
			_deltaThresholdRow.CellValueChanging -= RaiseChangesAvailable;
			_correctionPeriodRow.CellValueChanging -= RaiseChangesAvailable;
			_proportionAdjustmentRow.CellValueChanging -= RaiseChangesAvailable;
			_priceLadderMinSizeRow.CellValueChanging -= RaiseChangesAvailable;
			_priceLadderMaxSizeRow.CellValueChanging -= RaiseChangesAvailable;
			_priceLevelDistanceRow.CellValueChanging -= RaiseChangesAvailable;
			_passiveLevelsNumberRow.CellValueChanging -= RaiseChangesAvailable;
			_incompleteTimeoutRow.CellValueChanging -= RaiseChangesAvailable;
			_replaceOrderSlipTicksRow.CellValueChanging -= RaiseChangesAvailable;

			_rowPresenters.ChangesAvailable -= RaiseChangesAvailable;

			_symbolColorRow.CellValueChanged -= handleSymbolColorCellValueChanged;
			_overfillManagementRow.CellValueChanged -= handleOverfillManagementCellValueChanged;
			_overfillManagementRadioGroup.RadioOptionChanged -= handleOverfillManagementRadioOptionChanged;
			_skipSecondaryPriceAdjustmentRow.CellValueChanged -= handleSkipSecondaryPriceAdjustmentCellValueChanged;
			_sizeRow.CellValueChanged -= handleSizeCellValueChanged;
			_roundingModeRadioGroup.RadioOptionChanged -= handleRoundingModeRadioOptionChanged;
			_workingRow.CellValueChanged -= handleWorkingCellValueChanged;
			_orderTypesRadioGroup.RadioOptionChanged -= handleOrderTypesRadioOptionChanged;
			_initialOffsetRow.CellValueChanged -= handleInitialOffsetCellValueChanged;
			_primaryBifurcationRow.CellValueChanged -= handlePrimaryBifurcationCellValueChanged;
			_volumeMultiplierRow.CellValueChanged -= handleVolumeMultiplierCellValueChanged;
			_sensitivityChannelRow.CellValueChanged -= handleSensitivityChannelCellValueChanged;
			_farFromMarketOrderActionRadioGroup.RadioOptionChanged -= handleFarFromMarketOrderActionRadioOptionChanged;
			_deltaThresholdRow.CellValueChanged -= handleDeltaThresholdCellValueChanged;
			_correctionPeriodRow.CellValueChanged -= handleCorrectionPeriodCellValueChanged;
			_proportionAdjustmentModeRow.CellValueChanged -= handleProportionAdjustmentModeCellValueChanged;
			_proportionAdjustmentRow.CellValueChanged -= handleProportionAdjustmentCellValueChanged;
			_proportionAdjustmentRadioGroup.RadioOptionChanged -= handleProportionAdjustmentRadioOptionChanged;
			_priceLadderMinSizeRow.CellValueChanged -= handlePriceLadderMinSizeCellValueChanged;
			_priceLadderMaxSizeRow.CellValueChanged -= handlePriceLadderMaxSizeCellValueChanged;
			_priceLevelDistanceRow.CellValueChanged -= handlePriceLevelDistanceCellValueChanged;
			_passiveLevelsNumberRow.CellValueChanged -= handlePassiveLevelsNumberCellValueChanged;
			_replaceOrderRow.CellValueChanged -= handleReplaceOrderCellValueChanged;
			_incompleteTimeoutRow.CellValueChanged -= handleIncompleteTimeoutCellValueChanged;
			_replaceOrderSlipTicksRow.CellValueChanged -= handleReplaceOrderSlipTicksCellValueChanged;
			_replaceOrderSlipTicksRadioGroup.RadioOptionChanged -= handleReplaceOrderSlipTicksRadioOptionChanged;
			_monitorDOMThresholdRow.CellValueChanged -= handleMonitorDOMThresholdCellValueChanged;

			_sizeRow.CellMouseWheel -= handleSizeCellMouseWheel;
			_initialOffsetRow.CellMouseWheel -= handleInitialOffsetCellMouseWheel;
			_primaryBifurcationRow.CellMouseWheel -= handlePrimaryBifurcationCellMouseWheel;
			_volumeMultiplierRow.CellMouseWheel -= handleVolumeMultiplierCellMouseWheel;
			_sensitivityChannelRow.CellMouseWheel -= handleSensitivityChannelCellMouseWheel;
			_deltaThresholdRow.CellMouseWheel -= handleDeltaThresholdCellMouseWheel;
			_correctionPeriodRow.CellMouseWheel -= handleCorrectionPeriodCellMouseWheel;
			_proportionAdjustmentRow.CellMouseWheel -= handleProportionAdjustmentCellMouseWheel;
			_priceLadderMinSizeRow.CellMouseWheel -= handlePriceLadderMinSizeRowCellMouseWheel;
			_priceLadderMaxSizeRow.CellMouseWheel -= handlePriceLadderMaxSizeRowCellMouseWheel;
			_priceLevelDistanceRow.CellMouseWheel -= handlePriceLevelDistanceCellMouseWheel;
			_passiveLevelsNumberRow.CellMouseWheel -= handlePassiveLevelsNumberCellMouseWheel;
			_incompleteTimeoutRow.CellMouseWheel -= handleIncompleteTimeoutCellMouseWheel;
			_replaceOrderSlipTicksRow.CellMouseWheel -= handleReplaceOrderSlipTicksCellMouseWheel;

			_rowPresenters.UnsubscribeFromView();
		}

		// ########################################
		// # Model event subscription
		// ########################################

		private void subscribeModel()
		{
			if (_model == null)
				return;

			// Model.Changed is forwarded unchanged as ChangesAvailable, while property and leg
			// events refresh individual cells.
			_model.Changed += RaiseChangesAvailable;
			_model.PropertyChanged += handleModelPropertyChanged;
			_model.Legs.LegChanged += handleModelLegChanged;

			_rowPresenters.SubscribeToModel();
		}

		private void unsubscribeModel()
		{
			// Returns early on the first assignment, when there is no previous model.
			if (_model == null)
				return;

			_model.Changed -= RaiseChangesAvailable;
			_model.PropertyChanged -= handleModelPropertyChanged;
			_model.Legs.LegChanged -= handleModelLegChanged;

			_rowPresenters.UnsubscribeFromModel();
		}

		// ########################################
		// # Other event handlers
		// ########################################

		private static int getLegIndex(int columnIndex)
		{
			// Column 0 holds the row captions, so leg i is shown in column i + 1.
			return columnIndex - 1;
		}

		private static int getColumnIndex(int legIndex)
		{
			return legIndex + 1;
		}

		private void handleModelPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			string propertyName = args.PropertyName;
			// Each branch refreshes only the cells tied to one model property; names not listed
			// here are ignored.
			if (propertyName == nameof(_model.SymbolColor))
			{
				_symbolColorRow.GetSpannedCell(1).Value = new ColorPick(_model.SymbolColor);
				return;
			}

			if (propertyName == nameof(_model.OverfillManagement))
			{
				updateOverfillManagement();
				return;
			}

			if (propertyName == nameof(_model.AlignToStrategyLots))
			{
				// The counter makes handleProportionAdjustmentModeCellValueChanged skip writing
				// back to the model while these cells are set from it; that handler still updates
				// each column's enabled state.
				_lockProportionAdjustmentModeChange++;
				try
				{
					var isChecked = isProportionAdjustmentModeChecked(_model);

					for (int modelIndex = 0; modelIndex < _model.Legs.Count; modelIndex++)
					{
						int viewIndex = getColumnIndex(modelIndex);
						_proportionAdjustmentModeRow.Cells[viewIndex].Value = isChecked;
					}
				}
				finally
				{
					_lockProportionAdjustmentModeChange--;
				}

				// Whether AlignToStrategyLots is at its default feeds the proportional execution
				// dirty flag.
				updateUndoState();

				return;
			}

			if (propertyName == nameof(_model.SkipSecondaryPriceAdjustment))
			{
				_skipSecondaryPriceAdjustmentRow.GetSpannedCell(1).Value = _model.SkipSecondaryPriceAdjustment;
				return;
			}

			if (propertyName == nameof(_model.RoundingMode))
			{
				_roundingModeRadioGroup[1].Value = _model.RoundingMode;
				return;
			}
		}

		private void handleModelLegChanged(object sender, LegChangedEventArgs<Spread.Leg> args)
		{
			Spread.Leg modelLeg = args.Leg;
			string propertyName = args.PropertyName;
			// The column comes from the leg's own Index, and legIndex is derived back from it for
			// the mask bit.
			int viewColumnIndex = GetColumnIndex(modelLeg);
			int legIndex = getLegIndex(viewColumnIndex);

			// At most one branch matches a given property name, and updateUndoState runs whatever
			// the name is.
			if (propertyName == nameof(modelLeg.Size))
			{
				_sizeRow.Cells[viewColumnIndex].Value = Numeric.Format(modelLeg.Size);
				// A size change can add or remove a fractional leg, which flips the enabled state
				// of the mode checkbox and of the rounding options.
				updateProportionAdjustmentModeRowEnabled();
				updateRoundingModeEnabled();
			}

			if (propertyName == nameof(modelLeg.Working))
			{
				_workingRow.Cells[viewColumnIndex].Value = modelLeg.Working;
			}

			if (propertyName == nameof(modelLeg.WatchedOrderType))
			{
				// The radio is rewritten only when its order type differs, so a Limit leg keeps
				// showing LMT with offset instead of being reset by its own change.
				var radioOption = _orderTypesRadioGroup[viewColumnIndex].Value;
				if (radioOption == null || ((LegOrderTypeView)radioOption).LegOrderType != modelLeg.WatchedOrderType)
					_orderTypesRadioGroup[viewColumnIndex].Value =
						new LegOrderTypeView(modelLeg.WatchedOrderType, modelLeg.InitialOffset != Leg.InitialOffsetDefault);
			}

			if (propertyName == nameof(modelLeg.PrimaryBifurcation))
			{
				_primaryBifurcationRow.Cells[viewColumnIndex].Value = formatPrimaryBifurcation(modelLeg.PrimaryBifurcation);
			}

			// Both properties feed the single signed multiplier shown in one cell.
			if (propertyName == nameof(modelLeg.VolumeMultiplier) ||
				propertyName == nameof(modelLeg.IgnoreObservedMarkets))
			{
				_volumeMultiplierRow.Cells[viewColumnIndex].Value = Numeric.Format(getObservedVolumeMultiplier(modelLeg));
			}

			if (propertyName == nameof(modelLeg.SensitivityChannel))
			{
				_sensitivityChannelRow.Cells[viewColumnIndex].Value = formatSensitivityChannel(modelLeg.SensitivityChannel);
				_sensitivityChannelChangeMask[1 << legIndex] = modelLeg.ShouldSerializeSensitivityChannel();
			}

			if (propertyName == nameof(modelLeg.FarFromMarketMode))
			{
				_farFromMarketOrderActionRadioGroup[viewColumnIndex].Value = modelLeg.FarFromMarketMode.HasValue ? modelLeg.FarFromMarketMode.Value : (object)DBNull.Value;
				_farFromMarketOrderActionChangeMask[1 << legIndex] = modelLeg.ShouldSerializeFarFromMarketMode();
			}

			if (propertyName == nameof(modelLeg.DeltaThreshold))
			{
				_deltaThresholdRow.Cells[viewColumnIndex].Value = this.formatNumber(modelLeg.DeltaThreshold);
				_deltaThresholdChangeMask[1 << legIndex] = modelLeg.ShouldSerializeDeltaThreshold();
			}

			if (propertyName == nameof(modelLeg.CorrectionPeriod))
			{
				_correctionPeriodRow.Cells[viewColumnIndex].Value = this.formatNumber(modelLeg.CorrectionPeriod);
				_correctionPeriodChangeMask[1 << legIndex] = modelLeg.ShouldSerializeCorrectionPeriod();
			}

			if (propertyName == nameof(modelLeg.ProportionAdjustment))
			{
				// The flag stops handleProportionAdjustmentCellValueChanged from parsing this
				// displayed value and writing it back as a user edit.
				_lockProportionAdjustmentChange = true;
				try
				{
					// A radio value of true means the % option, so the stored percent is shown as
					// is; false converts it to lots.
					var proportionAdjustmentInLots = (bool)_proportionAdjustmentRadioGroup[viewColumnIndex].Value;

					var proportionAdjustment = proportionAdjustmentInLots ?
												modelLeg.ProportionAdjustment :
												calculateProportionAdjustmentInLots(modelLeg);

					_proportionAdjustmentRow.Cells[viewColumnIndex].Value = Numeric.Format(proportionAdjustment);
				}
				finally
				{
					_lockProportionAdjustmentChange = false;
				}
				_proportionAdjustmentChangeMask[1 << legIndex] = modelLeg.ShouldSerializeProportionAdjustment();
			}

			if (propertyName == nameof(modelLeg.PriceLadderMinSize))
			{
				_priceLadderMinSizeRow.Cells[viewColumnIndex].Value = Numeric.Format(modelLeg.PriceLadderMinSize);
				_priceLadderMinSizeChangeMask[1 << legIndex] = modelLeg.ShouldSerializePriceLadderMinSize();
			}

			if (propertyName == nameof(modelLeg.PriceLadderMaxSize))
			{
				_priceLadderMaxSizeRow.Cells[viewColumnIndex].Value = Numeric.Format(modelLeg.PriceLadderMaxSize);
				_priceLadderMaxSizeChangeMask[1 << legIndex] = modelLeg.ShouldSerializePriceLadderMaxSize();
			}

			if (propertyName == nameof(modelLeg.PassiveLevelsNumber))
			{
				_passiveLevelsNumberRow.Cells[viewColumnIndex].Value = Numeric.Format(modelLeg.PassiveLevelsNumber);
				_passiveLevelsNumberChangeMask[1 << legIndex] = modelLeg.ShouldSerializePassiveLevelsNumber();
			}

			if (propertyName == nameof(modelLeg.PriceLevelDistance))
			{
				_priceLevelDistanceRow.Cells[viewColumnIndex].Value = Numeric.Format(modelLeg.PriceLevelDistance);
				_priceLevelDistanceChangeMask[1 << legIndex] = modelLeg.ShouldSerializePriceLevelDistance();
			}

			if (propertyName == nameof(modelLeg.IncompleteTimeout))
			{
				_incompleteTimeoutRow.Cells[viewColumnIndex].Value = Numeric.Format(modelLeg.IncompleteTimeout);
				_incompleteTimeoutChangeMask[1 << legIndex] = modelLeg.ShouldSerializeIncompleteTimeout();
			}

			if (propertyName == nameof(modelLeg.ReplaceOrder))
			{
				_replaceOrderRow.Cells[viewColumnIndex].Value = modelLeg.ReplaceOrder;
				_replaceOrderChangeMask[1 << legIndex] = modelLeg.ShouldSerializeReplaceOrder();
			}

			if (propertyName == nameof(modelLeg.ReplaceOrderType))
			{
				_replaceOrderSlipTicksRadioGroup[viewColumnIndex].Value = modelLeg.ReplaceOrderType;
				_replaceOrderTypeChangeMask[1 << legIndex] = modelLeg.ShouldSerializeReplaceOrderType();
			}

			if (propertyName == nameof(modelLeg.ReplaceOrderSlipTicks))
			{
				_replaceOrderSlipTicksRow.Cells[viewColumnIndex].Value = Numeric.Format(modelLeg.ReplaceOrderSlipTicks);
				_replaceOrderSlipTicksChangeMask[1 << legIndex] = modelLeg.ShouldSerializeReplaceOrderSlipTicks();
			}

			if (propertyName == nameof(modelLeg.InitialOffset))
			{
				_initialOffsetRow.Cells[viewColumnIndex].Value = Numeric.Format(modelLeg.InitialOffset);
			}

			if (propertyName == nameof(modelLeg.MonitorDOMThreshold))
			{
				_monitorDOMThresholdRow.Cells[viewColumnIndex].Value = modelLeg.MonitorDOMThreshold;
				_monitorDOMThresholdChangeMask[1 << legIndex] = modelLeg.ShouldSerializeMonitorDOMThreshold();
			}

			// Multi-level DOM usage disables this leg's whole queue holders column.
			if (propertyName == nameof(modelLeg.DomUsageMode))
				setColumnCellsEnabled(_queueHoldersSuperGroup.ChildRows, viewColumnIndex, !modelLeg.MultiLevelsDomUsage);

			updateUndoState();
		}
	}
}
