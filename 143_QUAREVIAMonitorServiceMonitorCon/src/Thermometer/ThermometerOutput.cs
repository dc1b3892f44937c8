/*
 * Keeps the latest thermometer quote for one resolved symbol. Subscribe opens a streaming label
 * observer, which uses a ThermometerDataMapper, and a scale observer, then merges their states
 * into one state provider. Every data or state event, and each Subscribe and Unsubscribe, calls
 * buildLastValue, which formats the raw quote with the current scale data into _lastValue. A
 * symbol with a non-empty AoExpressionId must be set before Subscribe does anything. Changing the
 * symbol or quote mode while subscribed tears the observers down and subscribes again; Dispose
 * only unsubscribes.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Thermometer;
using System;
using TimeSeries = QUAREVIA.Framework.Domain.Data.TimeSeries;
using Label = QUAREVIA.Framework.Service.CdpClientContract.Label;

namespace QUAREVIA.Monitor.Service.MonitorController.Thermometer
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	internal sealed class ThermometerOutput : IThermometerOutput
	{
		private readonly Label.ILabelProvider _cdpLabelProvider;
		private readonly IScaleProvider _cdpScaleProvider;
		/// <summary>
		/// Read when Subscribe builds the mapper, so a new value takes effect only through a
		/// resubscribe.
		/// </summary>
		private QuoteMode _quoteMode;
		private IObserver<ThermometerQuote> _quoteObserver;
		private IObserver<ScaleData> _scaleDataObserver;
		/// <summary>
		/// Non-null only between a successful Subscribe and the next Unsubscribe; State relies on
		/// this.
		/// </summary>
		private IObserverStateProvider _stateProvider;
		private bool _isSubscribed;

		public ThermometerOutput(Label.ILabelProvider cdpLabelProvider,IScaleProvider cdpScaleProvider)
			: this(cdpLabelProvider, cdpScaleProvider, new QUAREVIA.Framework.Service.PriceFormatting.PriceFormatter())
		{
		}

		internal ThermometerOutput(Label.ILabelProvider cdpLabelProvider,IScaleProvider cdpScaleProvider, IPriceFormatter priceFormatter)
		{
			_cdpLabelProvider = cdpLabelProvider;
			_cdpScaleProvider = cdpScaleProvider.EnsureArgumentNotNull("cdpScaleProvider");
			_priceFormatter = priceFormatter.EnsureArgumentNotNull("priceFormatter");
			// Value starts in its reset form before any subscription exists.
			_lastValue.Reset();
		}

		#region IThermometerOutput Members

		public ThermometerQuote Value
		{
			get { return _lastValue; }
		}

		object ISubscribableValueOutput.Value
		{
			get { return _lastValue; }
		}

		/// <summary>
		/// Reports New whenever no state provider exists, i.e. before the first successful
		/// Subscribe and after every Unsubscribe.
		/// </summary>
		public ValueRequestState State
		{
			get
			{
				return _stateProvider != null
				       	? ObserverStatusConverter.Convert(_stateProvider.GetState().Status)
				       	: ValueRequestState.New;
			}
		}

		/// <summary>
		/// Does nothing when already subscribed, and logs an error and stays unsubscribed when no
		/// symbol is set or its AoExpressionId is empty.
		/// </summary>
		public void Subscribe()
		{
			if (_isSubscribed)
			{
				return;
			}

			if (_symbolSpecification == null)
			{
				Log.Error("[ThermometerOutput] Symbol shall be set before subscription.");
				return;
			}

			if (string.IsNullOrEmpty(_symbolSpecification.AoExpressionId))
			{
				Log.Error("[ThermometerOutput] Symbol shall be resolved before subscription. ProposedSymbol:{0}, ResolveState:{1}.",
					_symbolSpecification.ProposedSymbol, _symbolSpecification.ResolveState);
				return;
			}

			// The mapper and its labels depend on the quote mode and HasNoTradeQuotes, which is
			// why SetSymbol and SetQuoteMode resubscribe.
			var mapper = new ThermometerDataMapper(_quoteMode, _symbolSpecification.HasNoTradeQuotes);
			var labels = mapper.GetLabels();

			const TimeSeries.PriceScale priceScale = TimeSeries.PriceScale.Normal;
			var labelSubscriptionParameters = new LabelSubscriptionParameters {DataUpdateMode = TimeSeries.DataUpdateMode.Stream};
			_quoteObserver = _cdpLabelProvider.Subscribe(_symbolSpecification.AoExpressionId, labels, priceScale, mapper, labelSubscriptionParameters);
			_quoteObserver.LastChanged += quoteObserverLastChanged;

			// GetSymbol returns the AoExpressionId here, so both observers are keyed by the same
			// expression.
			_scaleDataObserver = _cdpScaleProvider.Subscribe(GetSymbol(), TimeSeries.DataUpdateMode.Stream);
			_scaleDataObserver.LastChanged += scaleDataObserverLastChanged;

			// buildLastValue fills Value only when the combined state of the two observers
			// converts to Success.
			_stateProvider = Framework.Domain.Data.Observers.CompositeObserverStateProvider.Create(
				new IObserverStateProvider[]
				{
					new Framework.Domain.Data.Observers.ObserverStateProvider<ThermometerQuote>(_quoteObserver, "_quoteObserver"),
					new Framework.Domain.Data.Observers.ObserverStateProvider<ScaleData>(_scaleDataObserver, "_scaleDataObserver")
				},
				Framework.Domain.Data.Observers.StateAggregator.CreateStrongAggregator());
			_stateProvider.StateChanged += stateChanged;
			Log.Debug("[ThermometerOutput] Subscribed to data. FullSymbol:{0}, AoExpressionId:{1}.",
				_symbolSpecification.FullSymbol, _symbolSpecification.AoExpressionId);

			_isSubscribed = true;
			
			// Builds Value at once from whatever the observers already hold; if the state is not
			// yet Success it is reset.
			buildLastValue();
		}

		public void Unsubscribe()
		{
			if (!_isSubscribed)
			{
				return;
			}

			// Handlers are detached before each observer is released, so a late event cannot
			// rebuild from a released observer.
			if (_stateProvider != null)
			{
				_stateProvider.StateChanged -= stateChanged;
				_stateProvider = null;
			}

			if (_quoteObserver != null)
			{
				_quoteObserver.LastChanged -= quoteObserverLastChanged;
				_quoteObserver.Release();
				_quoteObserver = null;
				Log.Debug("[ThermometerOutput] Quote Observer is released.");
			}

			if (_scaleDataObserver != null)
			{
				_scaleDataObserver.LastChanged -= scaleDataObserverLastChanged;
				_scaleDataObserver.Release();
				_scaleDataObserver = null;
				Log.Debug("[ThermometerOutput] Scale Observer is released.");
			}

			_isSubscribed = false;
			
			// With _stateProvider now null, State is New, so this call resets Value.
			buildLastValue();
		}

		public bool IsSubscribed
		{
			get { return _isSubscribed; }
		}

		#endregion

		#region IDisposable

		public void Dispose()
		{
			Unsubscribe();
		}

		#endregion

		private SymbolSpecification _symbolSpecification;
		private readonly IPriceFormatter _priceFormatter;

		#region ISymbolSetter Members
		/// <summary>
		/// An equal specification is ignored; otherwise it is stored and the observers are rebuilt
		/// only if currently subscribed.
		/// </summary>
		public void SetSymbol(SymbolSpecification symbolSpecification)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolSpecification, "symbolSpecification");

			if (symbolSpecification.Equals(_symbolSpecification))
			{
				return;
			}

			_symbolSpecification = symbolSpecification;
			resubscribeIfSubscribed();
		}

		/// <summary>
		/// Empty string when no symbol has been set.
		/// </summary>
		public string GetSymbol()
		{
			return _symbolSpecification == null ? string.Empty : _symbolSpecification.AoExpressionId;
		}
		#endregion

		#region IQuoteModeSetter Members
		public void SetQuoteMode(QuoteMode quoteMode)
		{
			if (_quoteMode == quoteMode)
			{
				return;
			}

			_quoteMode = quoteMode;
			// No resubscribe when the symbol has no trade quotes, since GetLabels then picks
			// LastPrice for any mode; with no symbol the mode is only stored for the next
			// Subscribe.
			if (_symbolSpecification != null && !_symbolSpecification.HasNoTradeQuotes)
			{
				resubscribeIfSubscribed();
			}
		}
		#endregion

		private ThermometerQuote _lastValue;
		/// <summary>
		/// Cached scale data and its forced-sign variant, rebuilt only when the observed scale data
		/// differs.
		/// </summary>
		private ScaleData _lastScaleData;
		private ScaleData _lastScaleDataWithForcedSign;

		private void buildLastValue()
		{
			if (State != ValueRequestState.Success)
			{
				_lastValue.Reset();
				return;
			}

			var scaleData = _scaleDataObserver.GetLast();
			// object.Equals also handles null on either side, so a null scale value clears the
			// forced-sign copy.
			if (!object.Equals(scaleData, _lastScaleData))
			{
				_lastScaleData = scaleData;
				_lastScaleDataWithForcedSign = _lastScaleData == null ? null : createScaleDataWithForcedSign(scaleData);
			}
			
			if (scaleData == null)
			{
				_lastValue.Reset();
				
				return;
			}

			// Formatted texts are computed before Current and NetChange are overwritten below, so
			// they use the raw observed numbers.
			_lastValue = _quoteObserver.GetLast();
			_lastValue.FormattedCurrent = getFormattedText(_lastValue.Current, scaleData);
			// The forced-sign scale data makes net change show a sign even when it is positive.
			_lastValue.FormattedNetChange = getFormattedText(_lastValue.NetChange, _lastScaleDataWithForcedSign);
			
			// Each number is formatted to plain text with the adaptive display specification and
			// parsed back; a null input or a failed parse gives null.
			_lastValue.Open = getValue(getPlainText(_lastValue.Open, scaleData));
			_lastValue.High = getValue(getPlainText(_lastValue.High, scaleData));
			_lastValue.Low = getValue(getPlainText(_lastValue.Low, scaleData));
			_lastValue.Current = getValue(getPlainText(_lastValue.Current, scaleData));
			_lastValue.NetChange = getValue(getPlainText(_lastValue.NetChange, scaleData));
		}

		private void scaleDataObserverLastChanged(object sender, DataEventArgs<ScaleData> e)
		{
			buildLastValue();
		}

		/// <summary>
		/// Null gives an empty string; otherwise formats with the regular display specification.
		/// </summary>
		private string getFormattedText(double? value, ScaleData scaleData)
		{
			if (value == null)
			{
				return string.Empty;
			}

			var formattedText = _priceFormatter.Format(
				value.Value,
				scaleData.Scale,
				scaleData.PriceDisplaySpecification,
				scaleData.ExpressionInfoClass);

			return formattedText;
		}

		private string getPlainText(double? value, ScaleData scaleData)
		{
			if (value == null)
			{
				return string.Empty;
			}

			var text = _priceFormatter.FormatToPlainText(
				value.Value,
				scaleData.Scale,
				scaleData.AdaptivePriceDisplaySpecification,
				scaleData.ExpressionInfoClass);

			return text;
		}

		/// <summary>
		/// Empty text or text the formatter cannot parse both become null, so callers never see an
		/// exception here.
		/// </summary>
		private double? getValue(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			if (!_priceFormatter.UnformatFromPlainText(value, out var result))
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// Sets ForceSign on the PriceDisplaySpecification read from the original and builds a new
		/// ScaleData with every other field passed through unchanged.
		/// </summary>
		private static ScaleData createScaleDataWithForcedSign(ScaleData originalScaleData)
		{
			var priceDisplaySpecification = originalScaleData.PriceDisplaySpecification;
			priceDisplaySpecification.ForceSign = true;
			
			var newScaleData = new ScaleData(
				originalScaleData.Scale,
				priceDisplaySpecification,
				originalScaleData.AdaptivePriceDisplaySpecification,
				originalScaleData.HasAdjustedPriceScale,
				originalScaleData.YieldResolution,
				originalScaleData.ExpressionInfoClass,
				originalScaleData.IsVolume,
				originalScaleData.ExtraResolution,
				originalScaleData.ExtraResolutionForHighPrecision,
				originalScaleData.VolumeDisplay,
				originalScaleData.VolumeDeltaMinSize);
			
			return newScaleData;
		}

		private void stateChanged(object sender, DataEventArgs<ObserverState> e)
		{
			buildLastValue();
		}

		private void quoteObserverLastChanged(object sender, DataEventArgs<ThermometerQuote> e)
		{
			buildLastValue();
		}

		/// <summary>
		/// Unsubscribe then Subscribe rebuilds the observers with the current symbol and quote
		/// mode; if the new symbol is unresolved, Subscribe logs and leaves the output
		/// unsubscribed.
		/// </summary>
		private void resubscribeIfSubscribed()
		{
			if (!IsSubscribed)
			{
				return;
			}

			Unsubscribe();
			Subscribe();
		}
	}
}
