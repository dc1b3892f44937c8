/*
 * Turns grid edits, mouse wheel spins, undo buttons, help requests and color picker events into
 * model changes. Typed-text handlers follow one pattern: parse the text, assign it to the leg if
 * parsing worked, and rewrite the cell from the leg when parsing failed or the leg kept a
 * different value. Mouse wheel handlers change the leg directly and mark the event handled, and
 * the cell is then refreshed from the leg change event. Fill size trigger edits convert between
 * the stored percent and lots using the model's proportion ratio, and
 * _lockProportionAdjustmentChange stops those programmatic cell writes from being taken as edits.
 */
using System;
using System.Drawing;

using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Spread;

namespace QUAREVIA.Trading.Presentation.Parameters
{
	public sealed partial class SpreadModelPresenter
	{
		private void handleContextHelpRequested(object sender, EventArgs args)
		{
			SuperGroupRow row = (SuperGroupRow)sender;
			// Zero means the sender is not one of the six groups, and then no help request is
			// raised.
			ulong helpContext = 0;
			if (row == _spreadPropertiesSuperGroup)
				helpContext = SPREAD_PROPERTIES_HELP_CONTEXT;
			else if (row == _howToWorkSuperGroup)
				helpContext = HOW_TO_WORK_HELP_CONTEXT;
			else if (row == _ifIncompleteSuperGroup)
				helpContext = IF_INCOMPLETE_HELP_CONTEXT;
			else if (row == _messagingSuperGroup)
				helpContext = MESSAGING_HELP_CONTEXT;
			else if (row == _proportionExecutionSuperGroup)
				helpContext = PROPORTIONAL_EXECUTION_HELP_CONTEXT;
			else if (row == _queueHoldersSuperGroup)
				helpContext = QUEUE_HOLDERS_HELP_CONTEXT;
			if (helpContext != 0)
				RaiseContextHelpRequested(helpContext);
		}

		private void handleColorPickerPrePopup(object sender, EventArgs args)
		{
			ColorPicker picker = (ColorPicker)sender;

			// Copies are handed to the event by reference so a listener can edit or replace them,
			// and the results are assigned back to the picker.
			Color[] defaultColors = (Color[])picker.DefaultColors.Clone();
			Color[] customColors = (Color[])picker.CustomColors.Clone();

			RaiseSymbolColorsRequested(ref defaultColors, ref customColors);

			picker.DefaultColors = defaultColors;
			picker.CustomColors = customColors;
		}

		private void handleColorPickerClosed(object sender, EventArgs args)
		{
			ColorPicker picker = (ColorPicker)sender;
			// Only a change to the custom palette is reported back.
			if (picker.WereCustomColorsModified)
				RaiseSymbolColorsChanged(picker.CustomColors);
		}

		private void handleMessagingUndoRequested(object sender, EventArgs args)
		{
			// Resets every messaging setting on every leg, including the volume sign flag and the
			// minimum size increment values; the grid is not touched here.
			foreach (Leg modelLeg in _model.Legs)
			{
				modelLeg.ResetIgnoreObservedMarkets();
				modelLeg.ResetMinSizeIncrementIsPercent();
				modelLeg.ResetMinSizeIncrement();
				modelLeg.ResetSensitivityChannel();
				modelLeg.ResetFarFromMarketMode();
				modelLeg.ResetDeltaThreshold();
				modelLeg.ResetCorrectionPeriod();
			}
		}

		private void handleProportionExecutionUndoRequested(object sender, EventArgs args)
		{
			// The model-wide mode and each leg's fill size trigger are reset together.
			_model.ResetAlignToStrategyLots();
			foreach (Leg modelLeg in _model.Legs)
			{
				modelLeg.ResetProportionAdjustment();
			}
		}

		private void handleQueueHoldersUndoRequested(object sender, EventArgs args)
		{
			foreach (Leg modelLeg in _model.Legs)
			{
				modelLeg.ResetPriceLadderMinSize();
				modelLeg.ResetPriceLadderMaxSize();
				modelLeg.ResetPassiveLevelsNumber();
				modelLeg.ResetPriceLevelDistance();
			}
		}

		private void handleIfIncompleteGroupUndoRequested(object sender, EventArgs args)
		{
			// Resets the if-incomplete settings on every leg, including the DOM threshold values
			// shown by the threshold presenter's row.
			foreach (Leg modelLeg in _model.Legs)
			{
				modelLeg.ResetIncompleteTimeout();
				modelLeg.ResetReplaceOrder();
				modelLeg.ResetReplaceOrderType();
				modelLeg.ResetReplaceOrderDOMThreshold();
				modelLeg.ResetReplaceOrderSlipTicks();
				modelLeg.ResetMonitorDOMThreshold();
				modelLeg.ResetThresholdConditionType();
			}
		}

		private void handleSymbolColorCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			Color color = ((ColorPick)args.CellValue).Color;
			_model.SymbolColor = color;
			// The new color also becomes the dirty-mark color, as in UpdateView.
			_view.DirtyMarkColor = color;
		}

		private void handleOverfillManagementCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			var overfillManagement = (bool)args.CellValue;

			// Unchecking stores the enum's default value; checking stores the option currently
			// selected in the radio, which updateOverfillManagement keeps set to a real option.
			var overfillManagementValue = default(OverfillManagement);
			if (overfillManagement)
				overfillManagementValue = (OverfillManagement)_overfillManagementRadioGroup[1].Value;

			// The options are enabled or disabled with the checkbox before the model changes.
			setColumnCellsEnabled(_overfillManagementRow.ChildRows, 1, overfillManagement);
			_model.OverfillManagement = overfillManagementValue;
		}

		private void handleOverfillManagementRadioOptionChanged(object sender, CellValueChangedEventArgs args)
		{
			OverfillManagement overfillManagement = (OverfillManagement)args.CellValue;
			_model.OverfillManagement = overfillManagement;
		}

		private void handleRoundingModeRadioOptionChanged(object sender, CellValueChangedEventArgs args)
		{
			RoundingMode roundingMode = (RoundingMode)args.CellValue;
			// Repeated selections are skipped; a real change recomputes every leg shown in lots,
			// because the lots ratio uses the rounding mode.
			if (roundingMode == _model.RoundingMode)
				return;

			_model.RoundingMode = roundingMode;
			updateProportionAdjustmentsInLots(); // here goes grid re-calc
		}

		private void handleSkipSecondaryPriceAdjustmentCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			bool skipSecondaryPriceAdjustment = (bool)args.CellValue;
			_model.SkipSecondaryPriceAdjustment = skipSecondaryPriceAdjustment;
		}

		private void handleSizeCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			double value;
			// A parse failure leaves the leg unchanged and falls through to the rewrite below.
			bool success = Numeric.TryParse(text, out value);
			if (success)
			{
				leg.Size = value;
				// A new size changes the lots equivalent of every fill size trigger, and can show
				// or hide this leg's cells; for example, going from 0 to 2 reveals them.
				updateProportionAdjustmentsInLots(); // here goes grid re-calc
				updateLegCellsVisibility(getLegIndex(columnIndex));
			}
			// Rewrites the cell when the text did not parse or the leg stored a different size
			// than the one typed.
			if (!success || leg.Size != value)
				_sizeRow.Cells[columnIndex].Value = Numeric.Format(leg.Size);
		}

		private void applyWorkingLegsPolicy()
		{
			// Column of the sole working leg after the change, or -1.
			int theFirstWorkingLegColumnIndex = findTheOnlyWorkingLegColumnIndex();

			_view.SuspendGridLayout();
			try
			{
				// Proportional Execution / Queue Holders.

				var readOnly = _model.WorkingLegsCount == 0;
				// Computed once, because it depends on the leg and working counts, not on the
				// column.
				bool isProportionalAdjustmentInLotsEnabled = this.isProportionalAdjustmentInLotsEnabled();
				for (int viewIndex = 1; viewIndex < _view.Columns.Count; viewIndex++)
				{
					// Every column gets the FAK/FOK, proportion visibility and enablement rules
					// again, since one leg's Working flag changes them for all legs.
					setWatchedOrderTypeFakFokCellsEnabled(viewIndex, readOnly);
					setProportionAdjustmentGroupCellsVisible(viewIndex, !readOnly);
					updateProportionalAdjustmentCellsEnabled(viewIndex);

					// Where Lots is not allowed, the unit radio is forced to %.
					if (!isProportionalAdjustmentInLotsEnabled)
					{
						_proportionAdjustmentRadioGroup[viewIndex].Value = true;
					}
				}
				// Whether the overfill checkbox is available depends on the working leg count.
				updateOverfillManagement();
				updateProportionAdjustmentsInLots(); // here goes grid re-calc

				// Not Working / Work.

				if (_theOnlyWorkingLegColumnIndex != theFirstWorkingLegColumnIndex)
				{
					// When the sole working column changes, cells are toggled in the previous sole
					// column, or in the new one if there was none. Example: going from legs [off,
					// off] to [on, off] hides the order type and volume multiplier cells in column
					// 1, and going back to [off, off] shows them again.
					int oldTheOnlyWorkingLegColumnIndex = (_theOnlyWorkingLegColumnIndex != -1) ? _theOnlyWorkingLegColumnIndex : theFirstWorkingLegColumnIndex;
					_theOnlyWorkingLegColumnIndex = theFirstWorkingLegColumnIndex;

					// Complete with

					var watchedOrderType = GetLeg(oldTheOnlyWorkingLegColumnIndex).WatchedOrderType;
					// Replace-order cells reappear only if the previous sole working leg is not a
					// market-order leg.
					var showOrderTypesCells = (watchedOrderType != LegOrderType.Market);

					// Replace order if incomplete.

					var applyWorkingLegPolicy = (_theOnlyWorkingLegColumnIndex != -1);

					setColumnCellsVisible(_orderTypesGroupRow.ChildRows, oldTheOnlyWorkingLegColumnIndex, !applyWorkingLegPolicy);
					_volumeMultiplierRow.Cells[oldTheOnlyWorkingLegColumnIndex].Visible = !applyWorkingLegPolicy;

					if (applyWorkingLegPolicy)
					{
						setProportionAdjustmentGroupCellsVisible(theFirstWorkingLegColumnIndex, false);
					}

					setReplaceOrderGroupCellsVisible(oldTheOnlyWorkingLegColumnIndex, (!applyWorkingLegPolicy && showOrderTypesCells));
				}
			}
			finally
			{
				_view.ResumeGridLayout();
			}
		}

		private void handleWorkingCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			bool working = (bool)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			// The model changes first, because applyWorkingLegsPolicy reads the working counts
			// from it.
			leg.Working = working;

			_view.SuspendGridLayout();
			try
			{
				applyWorkingLegsPolicy();
				// Cells that depend only on this leg's Working flag are updated after the shared
				// policy.
				_primaryBifurcationRow.Cells[columnIndex].Visible = working && !(leg.Size == 0);
				setQueueHoldersGroupCellsVisible(columnIndex, working);
				setMessagingGroupCellsVisible(columnIndex, working);
			}
			finally
			{
				_view.ResumeGridLayout();
			}
		}

		private void handleOrderTypesRadioOptionChanged(object sender, CellValueChangedEventArgs args)
		{
			LegOrderTypeView legOrderType = (LegOrderTypeView)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);

			// Any option other than LMT with offset resets the offset to its default, so the leg
			// does not keep an offset that the order type view hides.
			if (!legOrderType.WithOffset)
				leg.InitialOffset = Leg.InitialOffsetDefault;
			leg.WatchedOrderType = legOrderType.LegOrderType;

			_view.SuspendGridLayout();
			try
			{
				// Replace order if incomplete.

				bool showCells = (_theOnlyWorkingLegColumnIndex != columnIndex) && !(legOrderType.LegOrderType == LegOrderType.Market);
				// Replace-order cells stay hidden for the sole working leg and for market orders.
				setReplaceOrderGroupCellsVisible(columnIndex, showCells);
				setIncompleteTimeoutCellEnabled(columnIndex, isIncompleteTimeoutCellEnabled(leg));

				// Initial offset.

				setInitialOffsetCellEnabled(columnIndex, legOrderType.WithOffset);
			}
			finally
			{
				_view.ResumeGridLayout();
			}
		}

		private void handlePrimaryBifurcationCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);

			uint? value;
			bool success;
			// Default and Off are matched case-insensitively before numeric parsing, and give null
			// and 0.
			if (string.Compare(text, DEFAULT_VALUE, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				value = null;
				success = true;
			}
			else if (string.Compare(text, PRIMARY_BIFURCATION_ZERO, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				value = 0;
				success = true;
			}
			else
			{
				uint nonNullable;
				success = Numeric.TryParse(text, out nonNullable);
				value = nonNullable;
			}

			if (success)
			{
				leg.PrimaryBifurcation = value;
			}
			// This is a lifted comparison: null equals null, so a Default entry causes no rewrite
			// unless the leg kept a value.
			if (!success || leg.PrimaryBifurcation != value)
				_primaryBifurcationRow.Cells[columnIndex].Value = formatPrimaryBifurcation(leg.PrimaryBifurcation);
		}

		private void handleVolumeMultiplierCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			double value;

			bool success = Numeric.TryParse(text, out value);
			// The sign carries IgnoreObservedMarkets: typing -3 stores a multiplier of 3 with the
			// flag set.
			bool ignoreObservedMarkets = Math.Sign(value) < 0;
			if (success)
			{
				leg.VolumeMultiplier = Math.Abs(value);
				leg.IgnoreObservedMarkets = ignoreObservedMarkets;
			}
			// Rewrites the cell when either part differs from what was typed.
			if (!success || leg.VolumeMultiplier != Math.Abs(value) || leg.IgnoreObservedMarkets != ignoreObservedMarkets)
				_volumeMultiplierRow.Cells[columnIndex].Value = Numeric.Format(getObservedVolumeMultiplier(leg));
		}

		private void handleSensitivityChannelCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);

			uint? value;
			bool success;
			if (string.Compare(text, DEFAULT_VALUE, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				value = null;
				success = true;
			}
			else if (string.Compare(text, SENSITIVITY_CHANNEL_INFINITY, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				// Off is stored as uint.MaxValue.
				value = uint.MaxValue;
				success = true;
			}
			else
			{
				uint nonNullable;
				success = Numeric.TryParse(text, out nonNullable);
				value = nonNullable;
			}

			if (success)
			{
				leg.SensitivityChannel = value;
			}
			if (!success || leg.SensitivityChannel != value)
				_sensitivityChannelRow.Cells[columnIndex].Value = formatSensitivityChannel(leg.SensitivityChannel);
		}

		private void handleFarFromMarketOrderActionRadioOptionChanged(object sender, CellValueChangedEventArgs args)
		{
			object farFromMarketOrderAction = args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			// The Default option carries DBNull.Value, which is stored as a null mode.
			if (Equals(farFromMarketOrderAction, DBNull.Value))
			{
				leg.FarFromMarketMode = null;
				return;
			}
			leg.FarFromMarketMode = (FarFromMarketMode)farFromMarketOrderAction;
		}

		private void handleDeltaThresholdCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);

			uint? value;
			bool success;
			if (string.Compare(text, DEFAULT_VALUE, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				value = null;
				success = true;
			}
			else
			{
				uint nonNullable;
				success = Numeric.TryParse(text, out nonNullable);
				value = nonNullable;
			}

			if (success)
			{
				leg.DeltaThreshold = value;
			}
			if (!success || leg.DeltaThreshold != value)
				_deltaThresholdRow.Cells[columnIndex].Value = this.formatNumber(leg.DeltaThreshold);
		}

		private void handleCorrectionPeriodCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);

			uint? value;
			bool success;
			if (string.Compare(text, DEFAULT_VALUE, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				value = null;
				success = true;
			}
			else
			{
				uint nonNullable;
				success = Numeric.TryParse(text, out nonNullable);
				value = nonNullable;
			}

			if (success)
			{
				leg.CorrectionPeriod = value;
			}
			if (!success || leg.CorrectionPeriod != value)
				_correctionPeriodRow.Cells[columnIndex].Value = this.formatNumber(leg.CorrectionPeriod);
		}

		private void handleProportionAdjustmentModeCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			// A non-zero counter means the checkbox is being set from the model, so the model is
			// not written again.
			if (_lockProportionAdjustmentModeChange == 0)
			{
				bool value = (bool)args.CellValue;
				// Held during the write because the model's AlignToStrategyLots event rewrites all
				// the mode cells, whose handlers then see the counter and skip the model.
				_lockProportionAdjustmentModeChange++;
				try
				{
					// Checked maps to AlignToStrategyLots.None, and unchecked maps to All.
					_model.AlignToStrategyLots = value ? AlignToStrategyLots.None : AlignToStrategyLots.All;
				}
				finally
				{
					_lockProportionAdjustmentModeChange--;
				}
			}

			// Runs on both paths, so this column's fill size cells follow the checkbox.
			updateProportionalAdjustmentCellsEnabled(args.ColumnIndex);
		}

		private void handleProportionAdjustmentCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			// Ignores values written by code while the flag is set.
			if (_lockProportionAdjustmentChange)
				return;

			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			uint unsignedValue;
			bool success = Numeric.TryParse(text, out unsignedValue);
			// True is the % option; a false value means the typed number is in lots.
			bool inLotsUnits = (bool)_proportionAdjustmentRadioGroup[columnIndex].Value;
			if (success)
			{
				if (!inLotsUnits)
				{
					// Lots input is clamped to the lots range that the percent limits map to, and
					// is then converted to percent. Example: with 20 lots at 100%, 3 lots give
					// 15%.
					uint minLots = calculateProportionAdjustmentInLots(leg, Leg.ProportionAdjustmentMin);
					uint maxLots = calculateProportionAdjustmentInLots(leg, Leg.ProportionAdjustmentMax);

					if (unsignedValue < minLots)
						unsignedValue = minLots;
					if (unsignedValue > maxLots)
						unsignedValue = maxLots;

					unsignedValue = calculateProportionAdjustmentInPercents(leg, unsignedValue); // convert to the percents
					// Forcing failure makes the block below rewrite the cell with the lots
					// recomputed from the stored percent; for example, 3 lots stay 3 because 15%
					// maps back to ceil(20 × 15 / 100) = 3.
					success = false;
				}
				leg.ProportionAdjustment = unsignedValue;
			}
			if (!success || leg.ProportionAdjustment != unsignedValue)
			{
				unsignedValue = leg.ProportionAdjustment;
				if (!inLotsUnits)
					unsignedValue = calculateProportionAdjustmentInLots(leg);
				// The rewrite happens under the flag, so it does not re-enter this handler.
				_lockProportionAdjustmentChange = true;
				try
				{
					_proportionAdjustmentRow.Cells[columnIndex].Value = Numeric.Format(unsignedValue);
				}
				finally
				{
					_lockProportionAdjustmentChange = false;
				}
			}
		}

		private void handleProportionAdjustmentRadioOptionChanged(object sender, CellValueChangedEventArgs args)
		{
			if (_lockProportionAdjustmentChange)
				return;

			var percentsChecked = (bool)args.CellValue;
			var columnIndex = args.ColumnIndex;
			var leg = GetLeg(columnIndex);

			// Switching units only redisplays the stored percent in the new unit; the model is not
			// changed.
			var value = percentsChecked ?
						leg.ProportionAdjustment :
						calculateProportionAdjustmentInLots(leg);

			_lockProportionAdjustmentChange = true;
			try
			{
				_proportionAdjustmentRow.Cells[columnIndex].Value = Numeric.Format(value);
				// The choice is saved per leg, so applyVisualSettings can restore it.
				_settings.SetProportionAdjustmentInLots(leg, !percentsChecked);
			}
			finally
			{
				_lockProportionAdjustmentChange = false;
			}
		}

		private void handlePriceLadderMinSizeCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			uint value;
			bool success = Numeric.TryParse(text, out value);
			if (success)
			{
				leg.PriceLadderMinSize = value;
			}
			if (!success || leg.PriceLadderMinSize != value)
				_priceLadderMinSizeRow.Cells[columnIndex].Value = Numeric.Format(leg.PriceLadderMinSize);
		}

		private void handlePriceLadderMaxSizeCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			uint value;
			bool success = Numeric.TryParse(text, out value);
			if (success)
			{
				leg.PriceLadderMaxSize = value;
			}
			if (!success || leg.PriceLadderMaxSize != value)
				_priceLadderMaxSizeRow.Cells[columnIndex].Value = Numeric.Format(leg.PriceLadderMaxSize);
		}

		private void handlePriceLevelDistanceCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			uint value;
			bool success = Numeric.TryParse(text, out value);
			if (success)
			{
				leg.PriceLevelDistance = value;
			}
			if (!success || leg.PriceLevelDistance != value)
				_priceLevelDistanceRow.Cells[columnIndex].Value = Numeric.Format(leg.PriceLevelDistance);
		}

		private void handlePassiveLevelsNumberCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			uint value;
			bool success = Numeric.TryParse(text, out value);
			if (success)
			{
				leg.PassiveLevelsNumber = value;
			}
			if (!success || leg.PassiveLevelsNumber != value)
				_passiveLevelsNumberRow.Cells[columnIndex].Value = Numeric.Format(leg.PassiveLevelsNumber);
		}

		private void handleReplaceOrderCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			bool newState = (bool)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			leg.ReplaceOrder = newState;
			// The detail cells follow the checkbox, and then the timeout cell is set again from
			// isIncompleteTimeoutCellEnabled, which also requires a payup type and a non-market
			// order.
			setReplaceOrderGroupDetailCellsEnabled(columnIndex, newState, leg.MonitorDOMThreshold);
			setIncompleteTimeoutCellEnabled(columnIndex, isIncompleteTimeoutCellEnabled(leg));
		}

		private void handleIncompleteTimeoutCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			double value;
			bool success = Numeric.TryParse(text, out value);
			if (success)
			{
				leg.IncompleteTimeout = value;
			}
			if (!success || leg.IncompleteTimeout != value)
				_incompleteTimeoutRow.Cells[columnIndex].Value = Numeric.Format(leg.IncompleteTimeout);
		}

		private void handleMonitorDOMThresholdCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			bool newState = (bool)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			leg.MonitorDOMThreshold = newState;
		}

		private void handleReplaceOrderSlipTicksRadioOptionChanged(object sender, CellValueChangedEventArgs args)
		{
			LegReplaceOrderType orderType = (LegReplaceOrderType)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			leg.ReplaceOrderType = orderType;
			// Switching between trailing and payup types can change whether the timeout applies.
			setIncompleteTimeoutCellEnabled(columnIndex, isIncompleteTimeoutCellEnabled(leg));
		}

		private void handleReplaceOrderSlipTicksCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			int value;
			bool success = Numeric.TryParse(text, out value);
			if (success)
			{
				leg.ReplaceOrderSlipTicks = value;
			}
			if (!success || leg.ReplaceOrderSlipTicks != value)
				_replaceOrderSlipTicksRow.Cells[columnIndex].Value = Numeric.Format(leg.ReplaceOrderSlipTicks);
		}

		private void handleInitialOffsetCellValueChanged(object sender, CellValueChangedEventArgs args)
		{
			string text = (string)args.CellValue;
			int columnIndex = args.ColumnIndex;
			Leg leg = GetLeg(columnIndex);
			int value;

			bool success = Numeric.TryParse(text, out value);
			if (success)
				leg.InitialOffset = value;
			if (!success || leg.InitialOffset != value)
				_initialOffsetRow.Cells[columnIndex].Value = Numeric.Format(leg.InitialOffset);
		}

		private void handleSizeCellMouseWheel(object sender, CellMouseWheelEventArgs e)
		{
			var leg = _model.Legs[getLegIndex(e.ColumnIndex)];
			// Steps one unit per notch in the wheel's direction and never goes below 0.
			leg.Size = Math.Max(0, leg.Size + Math.Sign(e.Delta));
			e.Handled = true;
		}

		private void handlePrimaryBifurcationCellMouseWheel(object sender, CellMouseWheelEventArgs args)
		{
			var leg = _model.Legs[getLegIndex(args.ColumnIndex)];

			int delta = Math.Sign(args.Delta);
			uint? oldValue = leg.PrimaryBifurcation;
			// Wheel order is Default, then PrimaryBifurcationMin and upward. Spinning down from
			// Default does nothing, and spinning down from the minimum returns to Default.
			if (oldValue == null)
			{
				if (delta == 1)
				{
					// Spin positive from default.
					leg.PrimaryBifurcation = Leg.PrimaryBifurcationMin;
				}
			}
			else if (oldValue == Leg.PrimaryBifurcationMin && delta == -1)
			{
				leg.PrimaryBifurcation = null; // Spin from min to default.
			}
			else
			{
				// Above the minimum, the value moves by one in the wheel's direction.
				leg.PrimaryBifurcation = (uint)((long?)leg.PrimaryBifurcation + delta);
			}
			args.Handled = true;
		}

		private void handleVolumeMultiplierCellMouseWheel(object sender, CellMouseWheelEventArgs args)
		{
			var leg = _model.Legs[getLegIndex(args.ColumnIndex)];

			// Steps the signed value by GenericNumberSpinStep and skips zero: spinning down from
			// one step above zero lands on minus one step.
			var delta = Math.Sign(args.Delta) * GenericNumberSpinStep;
			var newValue = getObservedVolumeMultiplier(leg) + delta;
			if (newValue == 0)
				newValue += delta;

			var volumeMultiplier = Math.Abs(newValue);
			var ignoreObservedMarkets = Math.Sign(newValue) < 0;
			leg.VolumeMultiplier = volumeMultiplier;
			leg.IgnoreObservedMarkets = ignoreObservedMarkets;
			args.Handled = true;
		}

		private void handleSensitivityChannelCellMouseWheel(object sender, CellMouseWheelEventArgs args)
		{
			var leg = _model.Legs[getLegIndex(args.ColumnIndex)];

			// Wheel cycle: Default, then up to Off (infinity), then up to the minimum and on by
			// one. Spinning down from the minimum goes to Off, spinning down from Off goes to
			// Default, and spinning down from Default does nothing.
			int delta = Math.Sign(args.Delta);
			uint? oldValue = leg.SensitivityChannel;
			if (oldValue == null)
			{
				if (delta == 1)
				{
					// Spin positive from default.
					leg.SensitivityChannel = Leg.SensitivityChannelInfinity;
				}
			}
			else if (oldValue == Leg.SensitivityChannelInfinity)
			{
				if (delta == -1)
				{
					leg.SensitivityChannel = null; // Spin from infinity to default.
				}
				else
				{
					leg.SensitivityChannel = Leg.SensitivityChannelMin; // Spin from infinity to min.
				}
			}
			else if (oldValue == Leg.SensitivityChannelMin && delta == -1)
			{
				leg.SensitivityChannel = Leg.SensitivityChannelInfinity; // Spin from min to infinity.
			}
			else
			{
				leg.SensitivityChannel = (uint)((long?)leg.SensitivityChannel + delta);
			}
			args.Handled = true;
		}

		private void handleDeltaThresholdCellMouseWheel(object sender, CellMouseWheelEventArgs args)
		{
			var leg = _model.Legs[getLegIndex(args.ColumnIndex)];

			int delta = Math.Sign(args.Delta);
			uint? oldValue = leg.DeltaThreshold;
			if (oldValue == null)
			{
				if (delta == 1)
				{
					// Spin positive from default.
					leg.DeltaThreshold = Leg.DeltaThresholdMin;
				}
			}
			else if (oldValue == Leg.DeltaThresholdMin && delta == -1)
			{
				leg.DeltaThreshold = null; // Spin from min to default.
			}
			else
			{
				leg.DeltaThreshold = (uint)((long?)leg.DeltaThreshold + delta);
			}
			args.Handled = true;
		}

		private void handleCorrectionPeriodCellMouseWheel(object sender, CellMouseWheelEventArgs args)
		{
			var leg = _model.Legs[getLegIndex(args.ColumnIndex)];

			int delta = Math.Sign(args.Delta);
			uint? oldValue = leg.CorrectionPeriod;
			if (oldValue == null)
			{
				if (delta == 1)
				{
					// Spin positive from default.
					leg.CorrectionPeriod = Leg.CorrectionPeriodMin;
				}
			}
			else if (oldValue == Leg.CorrectionPeriodMin && delta == -1)
			{
				leg.CorrectionPeriod = null; // Spin from min to default.
			}
			else
			{
				// Above the minimum, the period steps through SpinTimeoutExp instead of by one.
				leg.CorrectionPeriod = SpinTimeoutExp(oldValue.Value, delta); // Spin exp.
			}
			args.Handled = true;
		}

		private void handleProportionAdjustmentCellMouseWheel(object sender, CellMouseWheelEventArgs e)
		{
			var columnIndex = e.ColumnIndex;
			var leg = _model.Legs[getLegIndex(columnIndex)];

			var delta = Math.Sign(e.Delta);
			// True is the % option.
			var percents = (bool)_proportionAdjustmentRadioGroup[columnIndex].Value;

			var maxLots = calculateProportionAdjustmentInLots(leg, Leg.ProportionAdjustmentMax);
			var minLots = calculateProportionAdjustmentInLots(leg, Leg.ProportionAdjustmentMin);

			// When lots span more distinct values than percents do, the percent itself is stepped
			// by one even in Lots mode; otherwise the step is one lot.
			var numLotsRange = maxLots - minLots + 1;
			var numPercentsRange = Leg.ProportionAdjustmentMax - Leg.ProportionAdjustmentMin + 1;

			if (percents || numLotsRange > numPercentsRange)
			{
				leg.ProportionAdjustment = (uint)Math.Max(leg.ProportionAdjustment + delta, 0);
				e.Handled = true;
				return;
			}

			var currentLots = calculateProportionAdjustmentInLots(leg);

			// The conversion uses checked arithmetic; the result is floored at 0 and then clamped
			// into [minLots, maxLots] before it goes back to percent.
			currentLots = (uint)Math.Max(checked((int)currentLots + delta), 0);
			currentLots = Math.Min(Math.Max(currentLots, minLots), maxLots);

			leg.ProportionAdjustment = calculateProportionAdjustmentInPercents(leg, currentLots);
			e.Handled = true;
		}

		private void handlePriceLevelDistanceCellMouseWheel(object sender, CellMouseWheelEventArgs e)
		{
			var leg = _model.Legs[getLegIndex(e.ColumnIndex)];
			leg.PriceLevelDistance = (uint)Math.Max(0, leg.PriceLevelDistance + Math.Sign(e.Delta));
			e.Handled = true;
		}

		private void handlePriceLadderMinSizeRowCellMouseWheel(object sender, CellMouseWheelEventArgs e)
		{
			var leg = _model.Legs[getLegIndex(e.ColumnIndex)];
			leg.PriceLadderMinSize = (uint)Math.Max(0, leg.PriceLadderMinSize + Math.Sign(e.Delta));
			e.Handled = true;
		}

		private void handlePriceLadderMaxSizeRowCellMouseWheel(object sender, CellMouseWheelEventArgs e)
		{
			var leg = _model.Legs[getLegIndex(e.ColumnIndex)];
			leg.PriceLadderMaxSize = (uint)Math.Max(0, leg.PriceLadderMaxSize + Math.Sign(e.Delta));
			e.Handled = true;
		}

		private void handlePassiveLevelsNumberCellMouseWheel(object sender, CellMouseWheelEventArgs e)
		{
			var leg = _model.Legs[getLegIndex(e.ColumnIndex)];
			leg.PassiveLevelsNumber = (uint)Math.Max(0, leg.PassiveLevelsNumber + Math.Sign(e.Delta));
			e.Handled = true;
		}

		private void handleIncompleteTimeoutCellMouseWheel(object sender, CellMouseWheelEventArgs e)
		{
			var leg = _model.Legs[getLegIndex(e.ColumnIndex)];
			// Below 10 the timeout steps through SpinTimeout; from 10 up it uses SpinTimeoutExp on
			// the whole-second value.
			leg.IncompleteTimeout = leg.IncompleteTimeout < 10 ? SpinTimeout(leg.IncompleteTimeout, Math.Sign(e.Delta))
															   : SpinTimeoutExp((uint)leg.IncompleteTimeout, Math.Sign(e.Delta));
			e.Handled = true;
		}

		private void handleReplaceOrderSlipTicksCellMouseWheel(object sender, CellMouseWheelEventArgs e)
		{
			var leg = _model.Legs[getLegIndex(e.ColumnIndex)];
			var value = leg.ReplaceOrderSlipTicks + Math.Sign(e.Delta);
			// Payup slippage skips zero: spinning up from -1 gives 1, not 0.
			leg.ReplaceOrderSlipTicks = leg.IsPayup && value == 0 ? Math.Sign(e.Delta) : value;
			e.Handled = true;
		}

		private void handleInitialOffsetCellMouseWheel(object sender, CellMouseWheelEventArgs e)
		{
			var leg = _model.Legs[getLegIndex(e.ColumnIndex)];
			leg.InitialOffset += Math.Sign(e.Delta);
			e.Handled = true;
		}

		private int findTheOnlyWorkingLegColumnIndex()
		{
			// Returns the grid column of the one working leg, or -1 when no leg or two or more
			// legs are working. Example: Working [false, true, false] gives column 2, and [true,
			// true, false] gives -1.
			int index = -1;
			var legs = _model.Legs;
			for (int modelIndex = 0; modelIndex < legs.Count; modelIndex++)
			{
				var modelLeg = legs[modelIndex];
				bool working = modelLeg.Working;
				if (working)
				{
					if (index == -1)
					{
						index = modelIndex;
					}
					else
					{
						index = -1;
						break;
					}
				}
			}

			if (index == -1)
				return -1;
			return getColumnIndex(index);
		}

		private uint calculateProportionAdjustmentInLots(Leg leg, uint percents)
		{
			double ratio = _model.Legs.CalculateProportionAdjustmentRatio(leg, _model.RoundingMode);
			// An infinite or undefined ratio yields 1 lot.
			if (double.IsInfinity(ratio) || double.IsNaN(ratio))
				return 1;
			// Rounds up: a ratio of 20 at 15% gives 3 lots, and at 16% gives ceil(3.2) = 4.
			return (uint)Math.Ceiling(ratio * percents / 100);
		}

		private uint calculateProportionAdjustmentInLots(Leg leg)
		{
			return calculateProportionAdjustmentInLots(leg, leg.ProportionAdjustment);
		}

		private uint calculateProportionAdjustmentInPercents(Leg leg, uint lots)
		{
			// Inverse of the lots conversion, based on the lots for 100%: with 20 lots at 100%, 3
			// lots give floor(15) = 15%.
			return (uint)Math.Floor(
				(double)lots / calculateProportionAdjustmentInLots(leg, 100) * 100
			);
		}

		private void updateProportionAdjustmentsInLots()
		{
			// Only legs whose radio is on Lots (false) are recomputed; their cells are written
			// under the flag, so the cell handler ignores them.
			_lockProportionAdjustmentChange = true;
			try
			{
				for (int viewIndex = 1; viewIndex < _view.Columns.Count; viewIndex++)
				{
					if ((bool)_proportionAdjustmentRadioGroup[viewIndex].Value)
						continue;

					var leg = GetLeg(viewIndex);
					var value = calculateProportionAdjustmentInLots(leg);
					var formattedValue = Numeric.Format(value);
					_proportionAdjustmentRow.Cells[viewIndex].Value = formattedValue;
				}
			}
			finally
			{
				_lockProportionAdjustmentChange = false;
			}
		}
	}
}
