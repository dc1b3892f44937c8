/*
 * Presents a two-choice order-type picker, Market or Limit, under a fixed non-selectable caption,
 * and keeps the check marks of the two items mutually exclusive. The selection changes either in
 * code, through MonitoredLegsOrderType, or when the user checks an item, through OnItemCheck. Both
 * paths force the check states while check events are suspended. BuildBoxText then turns the
 * checked item into the short box text and a tooltip.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.CheckedComboBox;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.TradingControls
{
	internal sealed class MonitoredLegComboBox : TradingComboBox
	{
		private const string COMPLETE_SPREAD_USING = "Complete spread using:";
		private const string MKT_ORDER = "MKT";
		private const string LMT_ORDER = "LMT";

		private readonly CheckedDropDownListItem _mktItem;
		private readonly CheckedDropDownListItem _lmtItem;
		public OrderType _monitoredLegsOrderType;

		public MonitoredLegComboBox(ToolTip toolTip)
			: base(toolTip)
		{
			using (Graphics graphics = CreateGraphics())
			{
				// The box is only wide enough for the short "MKT" text plus a fixed 35-pixel
				// margin, not for the item captions.
				Width = Convert.ToInt32(graphics.MeasureString(MKT_ORDER, Font).Width) + 35;
			}

			// Marked static so the caption shows in the list without acting as a choice.
			var completeSpreadItem = new CheckedDropDownListItem(this, COMPLETE_SPREAD_USING) {IsStatic = true};
			Items.Add(completeSpreadItem);
			_mktItem = new CheckedDropDownListItem(this, "Market");
			Items.Add(_mktItem);
			_lmtItem = new CheckedDropDownListItem(this, "Limit");
			Items.Add(_lmtItem);

			MonitoredLegsOrderType = OrderType.Limit;
		}

		public OrderType MonitoredLegsOrderType
		{
			[DebuggerStepThrough]
			get
			{
				return _monitoredLegsOrderType;
			}

			set
			{
				// Assigning the current value does nothing, so the check marks are only rewritten
				// on a real change.
				if (value == _monitoredLegsOrderType)
				{
					return;
				}

				_monitoredLegsOrderType = value;
				SuspendCheckEvent();
				try
				{
					// Any value other than Market or Limit is stored but leaves both check marks
					// as they were.
					switch (_monitoredLegsOrderType)
					{
						case OrderType.Market:
							SetCheckedStateForcedly(_mktItem, CheckState.Checked);
							SetCheckedStateForcedly(_lmtItem, CheckState.Unchecked);
							break;
						case OrderType.Limit:
							SetCheckedStateForcedly(_lmtItem, CheckState.Checked);
							SetCheckedStateForcedly(_mktItem, CheckState.Unchecked);
							break;
					}
				}
				finally
				{
					// Runs in finally so check events resume even if forcing a state throws.
					ResumeCheckEvent();
				}
			}
		}

		public bool IsMktItemEnabled
		{
			[DebuggerStepThrough]
			get
			{
				return _mktItem.Enabled;
			}

			set
			{
				if (!value)
				{
					// Disabling Market first falls back to Limit, so a disabled item is never left
					// as the checked choice.
					MonitoredLegsOrderType = OrderType.Limit;
				}
				_mktItem.Enabled = value;
			}
		}

		protected override string BuildBoxText()
		{
			// Market is tested first; if neither item is checked, the tooltip is left as it was
			// and NONE is returned.
			if (_mktItem.Checked == CheckState.Checked)
			{
				ToolTip.SetToolTip(this, string.Format("{0} {1}", COMPLETE_SPREAD_USING, MKT_ORDER));
				return MKT_ORDER;
			}

			if (_lmtItem.Checked == CheckState.Checked)
			{
				ToolTip.SetToolTip(this, string.Format("{0} {1}", COMPLETE_SPREAD_USING, LMT_ORDER));
				return LMT_ORDER;
			}

			return NONE;
		}

		protected override void OnItemCheck(CheckedDropDownListItem srcItem)
		{
			if (srcItem == null)
			{
				return;
			}

			SuspendCheckEvent();
			// Checking either item, even the one already checked, leaves it checked and the other
			// unchecked, so the two behave like radio buttons.
			if (srcItem == _lmtItem)
			{
				// Sets the field directly, not through the property, because the check states are
				// forced right here.
				_monitoredLegsOrderType = OrderType.Limit;
				SetCheckedStateForcedly(_lmtItem, CheckState.Checked);
				SetCheckedStateForcedly(_mktItem, CheckState.Unchecked);
			}
			else if (srcItem == _mktItem)
			{
				_monitoredLegsOrderType = OrderType.Market;
				SetCheckedStateForcedly(_mktItem, CheckState.Checked);
				SetCheckedStateForcedly(_lmtItem, CheckState.Unchecked);
			}

			base.OnItemCheck(srcItem);
			CloseDropDown();
			ResumeCheckEvent();
		}
	}
}
