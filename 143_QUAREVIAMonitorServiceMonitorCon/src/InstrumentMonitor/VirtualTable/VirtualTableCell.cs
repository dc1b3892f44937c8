/*
 * Represents one table cell that shows either a condition or a study output for its row and
 * column, and keeps that indicator's value subscription in step with the cell's state. The
 * Indicator setter swaps the indicator and drops the old subscription, and UpdateSubscription
 * subscribes only while the cell is awake, the indicator is visible and the owner's symbol is
 * resolved. UpdateCellData compares the indicator's current value and request state with the last
 * seen snapshot and marks the cell dirty on any change. The UI getters call updateData, which
 * rebuilds text, colors, shape and state once per dirty period through refreshCondition,
 * refreshOutput or resetToDefault.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable
{
	/// <summary>
	///     Single cell in metric <see cref="VirtualTable" />.
	/// </summary>
	internal sealed class VirtualTableCell : IVirtualTableCell, ISubscribable, IVirtualTableCellUI
	{
		private readonly IVirtualTableRowUI _row;
		private readonly IVirtualTableColumnUI _column;

		private IndicatorData _indicatorData;
		private Color _backgroundColor;
		private Color _textColor;
		private string _text;
		private string _caption = string.Empty;
		/// <summary>
		/// Built before the constructor assigns _owner, so this first state is computed without an
		/// owner; resetToDefault replaces it during construction.
		/// </summary>
		private MonitorCellState _state = VirtualTableUtils.GetCellState(null, IndicatorData.Empty, false);
		private bool _toFillBackground;
		private bool _toDrawText;
		private bool _toDrawModificationMarker;
		private bool _toDrawShape;
		private bool _isDirty;
		/// <summary>
		/// Cells start asleep, so no value subscription is made until Subscribe is called.
		/// </summary>
		private bool _isSleeping = true;
		private ICondition _activeChildCondition;
		private readonly IVirtualTableCellOwner _owner;
		private bool _isCustomModified;
		private bool _isAnyCollapsedConditionCustomModified;
		/// <summary>
		/// -1 means no shape; refreshOutput resets it to this, and only condition cells set a real
		/// index.
		/// </summary>
		private int _shapeIndex = -1;
		/// <summary>
		/// Snapshot of the last seen condition value, output value and request state, which
		/// UpdateCellData compares against to detect changes; Invalidate clears all three.
		/// </summary>
		private bool? _cellConditionValue;
		private FormattedExpressionData? _cellOutputValue;
		private ValueRequestState _cellValueRequestState;
		/// <summary>
		/// True only while SubscribeForValue has been called on the current indicator and not yet
		/// undone; _isSleeping is the requested state, this is the actual one.
		/// </summary>
		private bool _isCurrentlySubscribed;

		/// <summary>
		///     Creates instance of <see cref="VirtualTableCell" />.
		/// </summary>
		/// <param name="row">Cell row.</param>
		/// <param name="column">Cell column.</param>
		/// <param name="owner">Virtual table cell owner.</param>
		public VirtualTableCell(IVirtualTableRowUI row, IVirtualTableColumnUI column, IVirtualTableCellOwner owner)
		{
			_row = row.EnsureArgumentNotNull(nameof(row));
			_column = column.EnsureArgumentNotNull(nameof(column));
			_owner = owner.EnsureArgumentNotNull(nameof(owner));

			// resetToDefault fills every display field, then Invalidate marks the cell dirty so
			// the first UI read recomputes from the indicator.
			resetToDefault();
			Invalidate();
		}

		#region Implementation of IVirtualTableCellUI

		Color IVirtualTableCellUI.TextColor
		{
			get
			{
				updateData();
				return _textColor;
			}
		}

		string IVirtualTableCellUI.Text
		{
			get
			{
				updateData();
				return _text;
			}
		}

		bool IVirtualTableCellUI.ToDrawText
		{
			get
			{
				updateData();
				return _toDrawText;
			}
		}

		public bool ToDrawModificationMarker
		{
			get
			{
				updateData();
				return _toDrawModificationMarker;
			}
		}

		/// <summary>
		/// Only output cells can show the asterisk: it appears when a collapsed child condition is
		/// active but this cell's own data request has not succeeded.
		/// </summary>
		public bool ToDrawAsterisk
		{
			get
			{
				if (_indicatorData.IsCondition)
				{
					return false;
				}

				updateData();
				return _activeChildCondition != null && !_state.IsDataRequestSuccessful;
			}
		}

		bool IVirtualTableCellUI.ToDrawShape
		{
			get
			{
				updateData();
				return _toDrawShape;
			}
		}

		public bool ToFillBackground
		{
			get
			{
				updateData();
				return _toFillBackground;
			}
		}

		public Color BackgroundColor
		{
			get
			{
				updateData();
				return _backgroundColor;
			}
		}

		IVirtualTableColumnUI IVirtualTableCellUI.Column
		{
			[DebuggerStepThrough]
			get { return _column; }
		}

		IVirtualTableRowUI IVirtualTableCellUI.Row
		{
			[DebuggerStepThrough]
			get { return _row; }
		}

		bool IVirtualTableCellUI.IsDirty
		{
			[DebuggerStepThrough]
			get { return _isDirty; }
		}

		string IVirtualTableCellUI.Caption
		{
			get
			{
				updateData();
				return _caption;
			}
		}

		MonitorCellState IVirtualTableCellUI.State
		{
			get
			{
				updateData();
				return _state;
			}
		}

		bool IVirtualTableCellUI.IsCondition
		{
			[DebuggerStepThrough]
			get { return _indicatorData.IsCondition; }
		}

		bool IVirtualTableCellUI.IsEmpty
		{
			[DebuggerStepThrough]
			get { return _indicatorData.IsEmpty; }
		}

		/// <summary>
		/// Returns the raw condition flag or normalized value formatted with the system culture
		/// instead of the display text; a missing output, value or normalized value yields an empty
		/// string.
		/// </summary>
		string IVirtualTableCellUI.GetCultureSpecificText()
		{
			updateData();

			if (_indicatorData.IsCondition)
			{
				return _indicatorData.Condition.Value.HasValue
					? _indicatorData.Condition.Value.Value.ToString(EnvironmentUtil.SystemCulture)
					: string.Empty;
			}

			if (_indicatorData.Output == null)
			{
				return string.Empty;
			}

			FormattedExpressionData? value = _indicatorData.Output.Value;
			return !value.HasValue || !value.Value.NormalizedValue.HasValue
				? string.Empty
				: value.Value.NormalizedValue.Value.ToString(EnvironmentUtil.SystemCulture);
		}

		/// <summary>
		/// Output cells have no Condition and get null; condition cells use the shape index from
		/// the last refresh.
		/// </summary>
		Image IVirtualTableCellUI.GetShape(Rectangle bounds, HorizontalAlignment alignment, Color shapeColor)
		{
			updateData();

			return _indicatorData.Condition == null
				? null
				: _owner.ConditionImageProvider.GetConditionImage(_shapeIndex, bounds.Size, shapeColor, alignment);
		}

		Image IVirtualTableCellUI.GetShape(Rectangle bounds, HorizontalAlignment alignment)
		{
			// Uses the cell's text color as the shape color.
			return ((IVirtualTableCellUI)this).GetShape(bounds, alignment, _textColor);
		}

		/// <summary>
		/// Meant to be polled: it refreshes only when the value or request state differs from the
		/// snapshot, and empty indicators are ignored.
		/// </summary>
		public void UpdateCellData()
		{
			if (_indicatorData.IsEmpty)
			{
				return;
			}

			if (_indicatorData.IsCondition)
			{
				var valueRequestState = _indicatorData.Condition.ValueRequestState;
				var newCellConditionValue = _indicatorData.Condition.Value;

				// Lifted nullable comparison, so a change from null to false, or false to true,
				// counts as a change.
				if (newCellConditionValue != _cellConditionValue || _cellValueRequestState != valueRequestState)
				{
					_cellConditionValue = newCellConditionValue;
					_cellValueRequestState = valueRequestState;
					_isDirty = true;
					refreshCondition(_indicatorData);
				}
			}
			else
			{
				var valueRequestState = _indicatorData.Output.ValueRequestState;
				var newCellOutputValue = _indicatorData.Output.Value;

				// The XOR catches a value that appeared or vanished, e.g. snapshot null and new
				// value 1.2; the second clause compares two present values; the third catches a
				// request-state change with the same value.
				if (newCellOutputValue.HasValue ^ _cellOutputValue.HasValue ||
					newCellOutputValue.HasValue && _cellOutputValue.HasValue && !_cellOutputValue.Value.Equals(newCellOutputValue.Value) ||
					_cellValueRequestState != valueRequestState)
				{
					_cellOutputValue = newCellOutputValue;
					_cellValueRequestState = valueRequestState;
					_isDirty = true;
					refreshOutput(_indicatorData);
				}
			}
		}

		#endregion

		#region Implementation of IVirtualTableCell

		public bool IsCustomModified
		{
			[DebuggerStepThrough]
			get { return _isCustomModified; }
			set
			{
				_isCustomModified = value;
				Invalidate();
			}
		}

		public IVirtualTableCellUI CellAsUI
		{
			[DebuggerStepThrough]
			get { return this; }
		}

		public IndicatorData Indicator
		{
			[DebuggerStepThrough]
			get { return _indicatorData; }
			set
			{
				// Same indicator: nothing to rebuild, only reconcile the subscription with the
				// current sleeping, visibility and resolve state.
				if (Equals(_indicatorData, value))
				{
					UpdateSubscription();
					return;
				}

				// The old indicator must be unsubscribed before it is replaced, since afterwards
				// the cell no longer holds a reference to it.
				if (_isCurrentlySubscribed && _indicatorData.IsCondition)
				{
					_indicatorData.Condition.UnsubscribeFromValue();
				}
				else if (_isCurrentlySubscribed && !_indicatorData.IsEmpty)
				{
					_indicatorData.Output.UnsubscribeFromValue();
				}

				_isCurrentlySubscribed = false;
				_indicatorData = value;
				UpdateSubscription();
				Invalidate();
			}
		}

		/// <summary>
		/// Uses reference comparison for the condition and invalidates only when either input
		/// actually changed.
		/// </summary>
		public void UpdateActiveChildCondition(ICondition firstActiveChildCondition, bool isAnyCollapsedConditionCustomModified)
		{
			var isChanged = false;

			if (_isAnyCollapsedConditionCustomModified != isAnyCollapsedConditionCustomModified)
			{
				_isAnyCollapsedConditionCustomModified = isAnyCollapsedConditionCustomModified;
				isChanged = true;
			}

			if (_activeChildCondition != firstActiveChildCondition)
			{
				_activeChildCondition = firstActiveChildCondition;
				isChanged = true;
			}

			if (isChanged)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Clearing the snapshot makes UpdateCellData treat any present value as new; if the value
		/// is still null and the request state is default, no refresh runs there, but _isDirty
		/// stays set so the next UI read recomputes anyway.
		/// </summary>
		public void Invalidate()
		{
			_isDirty = true;
			_cellConditionValue = null;
			_cellOutputValue = null;
			_cellValueRequestState = default;
			UpdateCellData();
		}

		#endregion

		#region Implementation of ISubscribable

		public bool IsSubscribed
		{
			[DebuggerStepThrough]
			get { return !_isSleeping; }
		}

		public void Subscribe()
		{
			updateSleepingState(false);
		}

		public void Unsubscribe()
		{
			updateSleepingState(true);
		}

		/// <summary>
		/// Subscribes when not yet subscribed, awake, visible and resolved; unsubscribes an active
		/// subscription as soon as any of the last three no longer holds; otherwise does nothing,
		/// so repeated calls are harmless.
		/// </summary>
		public void UpdateSubscription()
		{
			var isResolved = _owner.SymbolSpecification.ResolveState == ResolveState.Resolved;
			var oldIsSubscribed = _isCurrentlySubscribed;

			if (!_isCurrentlySubscribed && !_isSleeping && _indicatorData.IsVisible && isResolved)
			{
				if (_indicatorData.IsCondition)
				{
					_indicatorData.Condition.SubscribeForValue();
				}
				else if (!_indicatorData.IsEmpty)
				{
					_indicatorData.Output.SubscribeForValue();
				}

				_isCurrentlySubscribed = true;
			}
			else if (_isCurrentlySubscribed)
			{
				if (_isSleeping || !(_indicatorData.IsVisible && isResolved))
				{
					if (_indicatorData.IsCondition)
					{
						_indicatorData.Condition.UnsubscribeFromValue();
					}
					else if (!_indicatorData.IsEmpty)
					{
						_indicatorData.Output.UnsubscribeFromValue();
					}

					_isCurrentlySubscribed = false;
				}
			}

			// Logs only on an actual transition.
			if (oldIsSubscribed != _isCurrentlySubscribed && Log.IsDebugEnabled)
			{
				var action = _isCurrentlySubscribed ? "Subscribe" : "Unsubscribe";
				Log.Debug("[VirtualTableCell.{0}] Sleeping:{1} Study:{2}, Chart:{3}.", action, _isSleeping, _indicatorData.IndicatorName,
				          _column.ShortCaption);
			}
		}

		#endregion

		private bool hasActiveChildCondition
		{
			[DebuggerStepThrough]
			get { return _activeChildCondition != null; }
		}

		/// <summary>
		/// Lazy recompute: the flag is cleared after refreshData so every getter between two
		/// changes reuses the same values.
		/// </summary>
		private void updateData()
		{
			if (_isDirty)
			{
				refreshData();
				_isDirty = false;
			}
		}

		private void refreshData()
		{
			// Condition wins over output; an indicator with neither falls back to the default
			// display.
			if (_indicatorData.Condition != null)
			{
				refreshCondition(_indicatorData);
			}
			else if (_indicatorData.Output != null)
			{
				refreshOutput(_indicatorData);
			}
			else
			{
				resetToDefault();
			}
		}

		private void refreshCondition(IndicatorData conditionData)
		{
			QUAREVIAUtils.VerifyNotNull(conditionData.Condition, "conditionData.Condition is null.");

			_text = string.Empty;
			_toDrawText = false;
			_caption = IndicatorCaptionBuilder.CreateConditionCaption(conditionData, _owner.AreIndicatorParametersShown);
			_textColor = conditionData.Condition.Color;
			_backgroundColor = _textColor;
			_shapeIndex = conditionData.Condition.ShapeIndex;

			// A null condition value counts as false.
			bool isConditionTrue = conditionData.Condition.Value == true;

			_toDrawModificationMarker = _isCustomModified;
			// A true condition shows its shape, or fills the background when the provider says no
			// shape is needed; a false one fills only with an active child condition's color.
			if (isConditionTrue)
			{
				_toDrawShape = _owner.ConditionImageProvider.NeedToDrawShape(_shapeIndex);
				_toFillBackground = !_toDrawShape;
			}
			else
			{
				_toDrawShape = false;
				_toFillBackground = hasActiveChildCondition;

				if (_toFillBackground)
				{
					_backgroundColor = _activeChildCondition.Color;
				}
			}

			// _isDirty is still true here on both calling paths, since updateData clears it only
			// after refreshData returns and UpdateCellData sets it first.
			if (_isDirty && _toDrawShape)
			{
				_owner.ConditionImageProvider.CacheConditionShapes(_shapeIndex);
			}

			_state = VirtualTableUtils.GetCellState(_owner, conditionData, conditionData.Condition.Value != null);
		}

		private void refreshOutput(IndicatorData indicatorData)
		{
			// Output cells never draw a shape.
			_shapeIndex = -1;
			_toDrawShape = false;

			IStudyOutput output = indicatorData.Output;
			_textColor = output.Color;
			_text = output.Value != null ? output.Value.Value.FormattedNormalizedValue : string.Empty;
			_toDrawText = true;
			_caption = IndicatorCaptionBuilder.CreateOutputCaption(indicatorData, true, _owner.AreIndicatorParametersShown);
			// Unlike condition cells, output cells also show the marker when any collapsed child
			// condition was custom modified.
			_toDrawModificationMarker = _isCustomModified || _isAnyCollapsedConditionCustomModified;
			_toFillBackground = hasActiveChildCondition;

			if (_toFillBackground)
			{
				_backgroundColor = _activeChildCondition.Color;
			}

			_state = VirtualTableUtils.GetCellState(_owner, indicatorData, output.Value != null);
		}

		/// <summary>
		/// Also clears the child-condition info, so a later UpdateActiveChildCondition call is
		/// needed to restore it.
		/// </summary>
		private void resetToDefault()
		{
			_backgroundColor = Color.Empty;
			_textColor = Color.Empty;
			_text = string.Empty;
			_toFillBackground = false;
			_toDrawText = true;
			_toDrawShape = false;
			_activeChildCondition = null;
			_isAnyCollapsedConditionCustomModified = false;
			_toDrawModificationMarker = false;
			_caption = string.Empty;
			_state = VirtualTableUtils.GetCellState(_owner, _indicatorData, false);
		}

		/// <summary>
		/// Only a real change of state triggers UpdateSubscription.
		/// </summary>
		private void updateSleepingState(bool isSleeping)
		{
			if (_isSleeping != isSleeping)
			{
				_isSleeping = isSleeping;
				UpdateSubscription();
			}
		}

		public override string ToString()
		{
			return _text ?? string.Empty;
		}
	}
}
