using System.Collections.Generic;
using System.Globalization;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormatting;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;

namespace QUAREVIA.Trading.FxQuoteboard.Model
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	using PriceScale = QUAREVIA.Framework.Domain.Data.TimeSeries.PriceScale;

	/// <summary>
	/// Net change (absolute or percent) and bid/ask spread of one symbol for its card, from the
	/// symbol's labels, formatted with its scale.
	/// </summary>
	internal sealed class AuxiliaryPriceOutput : IFxQuoteboardOutput<AuxiliaryPriceData>, IReleasable
	{
		/// <summary>
		/// A single formatter instance is shared by all outputs.
		/// </summary>
		private static readonly IPriceFormatter _priceFormatter = new PriceFormatter();

		/// <summary>
		/// Labels in the column order <see cref="AuxiliaryLabelDataMapper"/> reads; prices in the
		/// scale the market data provider uses.
		/// </summary>
		private static readonly IList<string> _labels = new[] { "netchange", "lastprice", "bid", "ask" };
		private const PriceScale PRICE_SCALE = PriceScale.Ticks;

		private readonly ILabelProvider _labelProvider;
		private readonly IScaleProvider _scaleProvider;
		private readonly string _fullSymbol;
		private readonly NetChangeValueType _netChangeValueType;

		private IObserver<AuxiliaryLabelData> _labelObserver;
		private IObserver<ScaleData> _scaleDataObserver;
		private CompositeObserverStateProvider _compositeStateProvider;
		private AuxiliaryPriceData _lastValue;

		private AuxiliaryPriceOutput(ILabelProvider labelProvider, IScaleProvider scaleProvider, string fullSymbol, NetChangeValueType netChangeValueType)
		{
			_labelProvider = labelProvider;
			_scaleProvider = scaleProvider;
			_fullSymbol = fullSymbol;
			_netChangeValueType = netChangeValueType;
		}

		public static AuxiliaryPriceOutput Create(ILabelProvider labelProvider, IScaleProvider scaleProvider, string fullSymbol, NetChangeValueType netChangeValueType)
		{
			AuxiliaryPriceOutput output = new AuxiliaryPriceOutput(labelProvider, scaleProvider, fullSymbol, netChangeValueType);
			output.subscribe();
			return output;
		}

		/// <summary>
		/// Done only when both the labels and the scale data are there.
		/// </summary>
		public ValueRequestState State => _compositeStateProvider == null
			? default(ValueRequestState)
			: ObserverStatusConverter.Convert(_compositeStateProvider.GetState().Status);

		/// <summary>
		/// The current data, or null while <see cref="State"/> is not done. An equal value is
		/// handed out as the same instance, since the symbol field detects changes by reference.
		/// </summary>
		public AuxiliaryPriceData GetValue()
		{
			if (State != ValueRequestState.STATE_DONE)
			{
				return null;
			}

			AuxiliaryLabelData labelData = _labelObserver.GetLast() ?? AuxiliaryLabelData.Empty;
			ScaleData scaleData = _scaleDataObserver.GetLast();

			AuxiliaryPriceData value = new AuxiliaryPriceData(formatNetChange(labelData, scaleData), getNetChangeType(labelData.NetChange),
				formatSpread(labelData, scaleData));
			if (!value.Equals(_lastValue))
			{
				_lastValue = value;
			}

			return _lastValue;
		}

		public void Release()
		{
			if (_compositeStateProvider != null)
			{
				_compositeStateProvider.Release();
				_compositeStateProvider = null;
			}

			if (_labelObserver != null)
			{
				_labelObserver.Release();
				_labelObserver = null;
			}

			if (_scaleDataObserver != null)
			{
				_scaleDataObserver.Release();
				_scaleDataObserver = null;
			}

			_lastValue = null;
		}

		private void subscribe()
		{
			Log.Debug("[AuxiliaryPriceOutput.subscribe] Symbol: {0}, net change value type: {1}.", _fullSymbol, _netChangeValueType);
			_labelObserver = _labelProvider.Subscribe(_fullSymbol, _labels, PRICE_SCALE, new AuxiliaryLabelDataMapper(),
				new LabelSubscriptionParameters { DataUpdateMode = DataUpdateMode.Default });
			_scaleDataObserver = _scaleProvider.Subscribe(_fullSymbol, DataUpdateMode.Snapshot);

			List<IObserverStateProvider> observerStateProviders = new List<IObserverStateProvider>
			{
				new ObserverStateProvider<AuxiliaryLabelData>(_labelObserver, "_labelObserver"),
				new ObserverStateProvider<ScaleData>(_scaleDataObserver, "_scaleDataObserver")
			};
			_compositeStateProvider = CompositeObserverStateProvider.Create(observerStateProviders, StateAggregator.CreateStrongAggregator());
		}

		private static NetChangeType getNetChangeType(double? netChange)
		{
			if (!netChange.HasValue)
			{
				return NetChangeType.Flat;
			}

			int sign = DoubleUtility.Compare(netChange.Value, 0.0);
			return sign > 0 ? NetChangeType.Positive : sign < 0 ? NetChangeType.Negative : NetChangeType.Flat;
		}

		/// <summary>
		/// The price change in the symbol's price format, or the change against the previous price
		/// (last price less the change) in percent with two decimals; the percent sign is the
		/// caller's.
		/// </summary>
		private string formatNetChange(AuxiliaryLabelData labelData, ScaleData scaleData)
		{
			if (!labelData.NetChange.HasValue)
			{
				return string.Empty;
			}

			if (_netChangeValueType == NetChangeValueType.NetChange)
			{
				return formatPrice(labelData.NetChange.Value, scaleData);
			}

			if (!labelData.LastPrice.HasValue)
			{
				return string.Empty;
			}

			double previousPrice = labelData.LastPrice.Value - labelData.NetChange.Value;
			if (DoubleUtility.Compare(previousPrice, 0.0) == 0)
			{
				return string.Empty;
			}

			double percent = labelData.NetChange.Value / previousPrice * 100.0;
			return percent.ToString("0.00", CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Ask less bid in the symbol's price format; empty unless both sides are quoted.
		/// </summary>
		private static string formatSpread(AuxiliaryLabelData labelData, ScaleData scaleData)
		{
			if (!labelData.Bid.HasValue || !labelData.Ask.HasValue)
			{
				return string.Empty;
			}

			return formatPrice(labelData.Ask.Value - labelData.Bid.Value, scaleData);
		}

		private static string formatPrice(double value, ScaleData scaleData)
		{
			if (scaleData == null)
			{
				return string.Empty;
			}

			return _priceFormatter.Format(value, scaleData.Scale, scaleData.PriceDisplaySpecification, scaleData.ExpressionInfoClass);
		}
	}
}
