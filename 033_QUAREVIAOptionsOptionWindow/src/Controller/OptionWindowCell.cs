/*
 * Shows one option value in the grid, built from three value outputs: the display text, an
 * at-the-money flag and a price status. The cell caches the last value of each output and asks the
 * appearance manager for its background and foreground colors. Subscribe and Unsubscribe pass
 * through to all three outputs. Refresh reads the outputs only while subscribed and sets
 * HasNewData when any cached value changes. Colors are recomputed only while HasNewData is true.
 * Inside this type HasNewData is only ever set to true, and its setter is public.
 */
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Model.Contract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;

using System.Drawing;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	internal sealed class OptionWindowCell : IOptionWindowCell, ISubscribable
	{
		private readonly IOptionValueOutput<string> _output;
		private readonly IOptionValueOutput<bool> _isAtTheMoneyStrikeValueOutput;
		private readonly IOptionValueOutput<OptionPriceStatusData> _optionPriceStatusOutput;
		private string _lastOutputValue;
		private bool _lastIsAtTheMoneyStrikeOutputValue;
		private OptionPriceStatusData _lastOptionPriceStatusValue;

		private readonly OptionWindowAppeareanceManager _appeareanceManager;

		public OptionWindowCell(IOptionValueOutput<string> output, IOptionValueOutput<bool> isAtTheMoneyStrikeValueOutput, IOptionValueOutput<OptionPriceStatusData> optionPriceStatusOutput,
			OptionWindowAppeareanceManager appeareanceManager)
		{
			_output = output;
			_isAtTheMoneyStrikeValueOutput = isAtTheMoneyStrikeValueOutput;
			_optionPriceStatusOutput = optionPriceStatusOutput;
			_appeareanceManager = appeareanceManager;

			_lastOutputValue = string.Empty;
			_lastIsAtTheMoneyStrikeOutputValue = false;
			_lastOptionPriceStatusValue = OptionPriceStatusData.Empty;
			BackgroundColor = Color.Empty;
			ForegroundColor = Color.Empty;
			// Starting with HasNewData true makes the first color update run even when the fetched
			// values equal these initial defaults.
			HasNewData = true;
		}

		#region IOptionWindowCell Members

		public string Text
		{
			get { return _lastOutputValue; }
		}

		public Color BackgroundColor
		{
			get;
			private set;
		}

		public Color ForegroundColor
		{
			get;
			private set;
		}

		public bool IsDataRequestInProgress
		{
			get
			{
				// True while any one of the three outputs is still pending, not only the text
				// output.
				return (_output.State == ValueRequestState.InProgress)
					|| (_isAtTheMoneyStrikeValueOutput.State == ValueRequestState.InProgress)
					|| (_optionPriceStatusOutput.State == ValueRequestState.InProgress);
			}
		}

		public bool HasNewData
		{
			get;
			set;
		}

		#endregion

		#region ISubscribable Members

		public void Subscribe()
		{
			// A repeated call only logs a warning, so each output is subscribed at most once per
			// cycle.
			if(IsSubscribed)
			{
				Log.Warn("[OptionWindowCell.Subscribe] Cell is already subscribed.");
				return;
			}
			_output.Subscribe();
			_isAtTheMoneyStrikeValueOutput.Subscribe();
			_optionPriceStatusOutput.Subscribe();
			HasNewData = true;
		}

		public void Unsubscribe()
		{
			if(!IsSubscribed)
			{
				Log.Warn("[OptionWindowCell.Unsubscribe] Cell is already unsubscribed.");
				return;
			}
			_output.Unsubscribe();
			_isAtTheMoneyStrikeValueOutput.Unsubscribe();
			_optionPriceStatusOutput.Unsubscribe();
			// Clearing the cached values makes Text read as empty right after unsubscribing.
			_lastOutputValue = string.Empty;
			_lastIsAtTheMoneyStrikeOutputValue = false;
			_lastOptionPriceStatusValue = OptionPriceStatusData.Empty;
			HasNewData = true;
		}

		public bool IsSubscribed
		{
			// Only the text output's state is checked; the at-the-money and price status outputs
			// do not affect this result.
			get { return _output.State != ValueRequestState.NotSubscribed; }
		}

		#endregion

		public override string ToString()
		{
			return Text;
		}

		public void Refresh()
		{
			// An unsubscribed cell keeps its cached text and colors unchanged.
			if (!IsSubscribed)
			{
				return;
			}
			updateLastOutputValue();
			updateColors();
		}

		public void OnAppearanceManagerUpdated()
		{
			// An appearance change forces new colors even when no cell value has changed.
			HasNewData = true;
			updateColors();
		}

		private void updateLastOutputValue()
		{
			// The text falls back to empty on any state other than Successful, for example
			// InProgress. The flag and the status keep their last known values instead.
			string outputValue = (_output.State == ValueRequestState.Successful) ? _output.GetValue() : string.Empty;
			bool isAtTheMoneyStrikeOutputValue = (_isAtTheMoneyStrikeValueOutput.State == ValueRequestState.Successful) ?
				_isAtTheMoneyStrikeValueOutput.GetValue() : _lastIsAtTheMoneyStrikeOutputValue;
			OptionPriceStatusData optionPriceStatus = (_optionPriceStatusOutput.State == ValueRequestState.Successful) ?
				_optionPriceStatusOutput.GetValue() : _lastOptionPriceStatusValue;

			HasNewData |= (!object.Equals(outputValue, _lastOutputValue));
			HasNewData |= (!Equals(_lastIsAtTheMoneyStrikeOutputValue, isAtTheMoneyStrikeOutputValue));
			// The status is compared by reference, so a new instance with equal contents still
			// counts as new data.
			HasNewData |= (!ReferenceEquals(_lastOptionPriceStatusValue, optionPriceStatus));

			_lastOutputValue = outputValue;
			_lastIsAtTheMoneyStrikeOutputValue = isAtTheMoneyStrikeOutputValue;
			_lastOptionPriceStatusValue = optionPriceStatus;
		}

		private void updateColors()
		{
			if (HasNewData)
			{
				// Both colors depend on the text output's current state and on the cached status.
				// The background also depends on the cached at-the-money flag.
				BackgroundColor = _appeareanceManager.GetBackgroundColor(_output.State, _lastOptionPriceStatusValue, _lastIsAtTheMoneyStrikeOutputValue);
				ForegroundColor = _appeareanceManager.GetForegroundColor(_output.State, _lastOptionPriceStatusValue);
			}
		}
	}
}
