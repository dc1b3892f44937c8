/*
 * Builds the bid or ask price data of one symbol from a price output and the symbol's scale data.
 * Create constructs the output and subscribes it to a snapshot of the scale data. State gives the
 * price output's state while that is not done, and the scale observer's state after it. GetValue
 * reads the market data and the scale, then hands back the cached PriceData unless something shown
 * has changed. Release drops the scale subscription and the cached values but leaves the price
 * output alone.
 */
namespace QUAREVIA.Trading.FxQuoteboard.Model
{
  using System.Collections.Generic;
  using QUAREVIA.Framework.Core.Utility;
  using QUAREVIA.Framework.Domain.Data;
  using QUAREVIA.Framework.Domain.Data.Observers;
  using QUAREVIA.Framework.Domain.Data.TimeSeries;
  using QUAREVIA.Framework.Service.CdpClientContract.Scale;
  using QUAREVIA.Framework.Service.PriceFormatting;
  using QUAREVIA.Framework.Service.PriceFormattingContract;
  using QUAREVIA.Market.Domain.Data;
  using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
  using QUAREVIA.Trading.FxQuoteboard.ModelContract;
  using QUAREVIA.Framework.Domain.DataContract.Observers;

  //=========================================================================
  // BidAskPriceOutput.
  //=========================================================================
  /// <summary>
  /// One side (bid or ask) of a symbol's price for the buy/sell buttons: the shared
  /// <see cref="PriceOutput"/>'s custom price or the best price of that side, with its volume,
  /// formatted with the symbol's scale.
  /// </summary>
  internal sealed class BidAskPriceOutput : IFxQuoteboardOutput<PriceData>, IReleasable
  {
    /// <summary>
    /// A single formatter instance is shared by all outputs.
    /// </summary>
    private static readonly IPriceFormatter _priceFormatter = new PriceFormatter();

    private readonly PriceOutput _priceOutput;
    private readonly IScaleProvider _scaleProvider;
    private readonly string _fullSymbol;
    private readonly PriceType _priceType;

    /// <summary>
    /// Null before subscribe and after Release; State then gives the default state.
    /// </summary>
    private IObserver<ScaleData> _scaleDataObserver;
    private PriceData _lastValue;
    /// <summary>
    /// The scale data that the cached value was formatted with. A new scale changes the formatted
    /// text even when the numbers stay the same, so it must also count as a change.
    /// </summary>
    private ScaleData _lastScaleData;

    private BidAskPriceOutput(PriceOutput priceOutput, IScaleProvider scaleProvider, string fullSymbol, PriceType priceType)
    {
      _priceOutput = priceOutput;
      _scaleProvider = scaleProvider;
      _fullSymbol = fullSymbol;
      _priceType = priceType;
    }

    //-----------------------------------------------------------------------
    public static BidAskPriceOutput Create(PriceOutput priceOutput, IScaleProvider scaleProvider, string fullSymbol, PriceType priceType)
    {
      var bidAskPriceOutput = new BidAskPriceOutput(priceOutput, scaleProvider, fullSymbol, priceType);

      // Create is the only way to get an instance, so every instance is already subscribed when a
      // caller sees it.
      bidAskPriceOutput.subscribe();

      return bidAskPriceOutput;
    }

    //-----------------------------------------------------------------------
    /// <summary>
    /// The price output's state while it is not done; then the state of the scale data, which the
    /// formatting needs.
    /// </summary>
    public ValueRequestState State
    {
      get
      {
        if (_scaleDataObserver == null)
        {
          return default(ValueRequestState);
        }

        // The price state wins until it is done. For example, a pending price with done scale data
        // gives pending, and done with done gives the scale observer's state.
        var priceState = _priceOutput.State;
        if (priceState != ValueRequestState.STATE_DONE)
        {
          return priceState;
        }

        return ObserverStatusConverter.Convert(_scaleDataObserver.GetState().Status);
      }
    }

    //-----------------------------------------------------------------------
    /// <summary>
    /// The current data, or null while <see cref="State"/> is not done. The same instance is
    /// returned while nothing shown changes, since the fields detect changes by reference.
    /// </summary>
    public PriceData GetValue()
    {
      if (this.State != ValueRequestState.STATE_DONE)
      {
        return null;
      }

      var marketData = _priceOutput.GetMarketData();
      var scaleData = _scaleDataObserver.GetLast();
      var isPriceCustom = _priceOutput.IsPriceCustom;

      // When the price output holds a custom price, that price replaces the best price of this
      // side.
      var price = isPriceCustom ? _priceOutput.GetCustomPrice() : marketData.GetBestPrice(_priceType);
      // A custom price is not a quote, so it has no volume.
      var volume = isPriceCustom ? null : marketData.GetBestPriceVolume(_priceType);
      var marketPrice = marketData.GetMarketPrice();
      var lastTradePrice = marketData.LastTrade;
      var isBidOrAskAvailable = marketData.IsBidOrAskAvailable;

      // Volume is compared in its formatted form. A volume change that formats to the same text
      // keeps the old instance, so the field does not see a change.
      if (_lastValue != null
          && DoubleUtility.Compare(_lastValue.Price, price) == 0
          && DoubleUtility.Compare(_lastValue.MarketPrice, marketPrice) == 0
          && DoubleUtility.Compare(_lastValue.LastTradePrice, lastTradePrice) == 0
          && _lastValue.IsPriceCustom == isPriceCustom
          && _lastValue.IsBidOrAskAvailable == isBidOrAskAvailable
          && _lastValue.FormattedVolume == formatVolume(volume, scaleData)
          && Equals(_lastScaleData, scaleData))
      {
        return _lastValue;
      }

      // Kept together with the new value so that the next call compares against the scale this
      // value was formatted with.
      _lastScaleData = scaleData;
      _lastValue = new PriceData(price, marketPrice, lastTradePrice, formatPrice(price, scaleData),
        formatVolume(volume, scaleData), isPriceCustom, isBidOrAskAvailable);

      return _lastValue;
    }

    //-----------------------------------------------------------------------
    public void Release()
    {
      if (_scaleDataObserver != null)
      {
        _scaleDataObserver.Release();
        _scaleDataObserver = null;
      }

      // Cleared so that no value from before Release is handed out as the unchanged instance.
      _lastValue = null;
      _lastScaleData = null;
    }

    //-----------------------------------------------------------------------
    private void subscribe()
    {
      Log.Debug("[BidAskPriceOutput.subscribe] Symbol: {0}, price type: {1}.", _fullSymbol, _priceType);
      _scaleDataObserver = _scaleProvider.Subscribe(_fullSymbol, DataUpdateMode.Snapshot);
    }

    //-----------------------------------------------------------------------
    private static string formatPrice(double? price, ScaleData scaleData)
    {
      // A missing price or missing scale data gives empty text, while the PriceData still carries
      // the price itself.
      if (!price.HasValue || scaleData == null)
      {
        return string.Empty;
      }

      return _priceFormatter.Format(price.Value, scaleData.Scale, scaleData.PriceDisplaySpecification,
        scaleData.ExpressionInfoClass);
    }

    //-----------------------------------------------------------------------
    private static string formatVolume(decimal? volume, ScaleData scaleData)
    {
      if (!volume.HasValue || scaleData == null)
      {
        return string.Empty;
      }

      // Unlike prices, volumes are formatted from a parameter set that also takes the scale's
      // extra resolution fields.
      var formatInfoParams = FormatInfoParams.Create(
        scaleData.ExpressionInfoClass,
        scaleData.Scale,
        scaleData.ExtraResolution,
        scaleData.ExtraResolutionForHighPrecision,
        scaleData.PriceDisplaySpecification);

      return _priceFormatter.FormatVolume(volume.Value, formatInfoParams);
    }
  }
}
