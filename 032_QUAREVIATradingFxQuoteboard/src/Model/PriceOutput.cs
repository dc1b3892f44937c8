/*
 * Tracks market data and tick sizes for one symbol and lets the user leave the live price for a
 * custom price, stored as a number of steps from an origin price. Create makes both subscriptions,
 * and their states are merged into one composite state. Price operations are ignored or return
 * null or empty until that state converts to STATE_DONE. A custom price set earlier is held back
 * and applied when the composite reports InMemory. The price calculator does the step arithmetic:
 * this class feeds it tick sizes and a bid or ask origin, and keeps only the step count and a
 * cached result.
 */
namespace QUAREVIA.Trading.FxQuoteboard.Model
{
  using System.Collections.Generic;
  using QUAREVIA.Framework.Core.Utility;
  using QUAREVIA.Framework.Domain.Data;
  using QUAREVIA.Framework.Domain.Data.Observers;
  using QUAREVIA.Framework.Domain.DataContract.Observers;
  using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
  using QUAREVIA.Market.Domain.Data;
  using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;

  //=========================================================================
  // PriceOutput.
  //=========================================================================
  internal sealed class PriceOutput : IReleasable
  {
    private readonly IMarketDataProvider _marketDataProvider;
    private readonly ITickSizeProvider _tickSizeProvider;
    private readonly string _fullSymbol;
    private readonly IPriceCalculator _priceCalculator;

    private IObserver<MarketData> _marketDataObserver;
    private IObserver<IEnumerable<TickSizeData>> _tickSizeDataObserver;
    private CompositeObserverStateProvider _compositeStateProvider;

    /// <summary>
    /// Last values pushed to the calculator, kept so it is only updated when the market data or
    /// tick sizes actually change.
    /// </summary>
    private double? _lastOriginPrice;
    private IEnumerable<TickSizeData> _lastTickSizeData;
    /// <summary>
    /// Cached result of GetCustomPrice, recomputed only when _toUpdateLastCustomPrice is set.
    /// </summary>
    private double? _lastCustomPrice;
    /// <summary>
    /// A price requested through SetCustomPrice while data was not ready; cleared once it is
    /// applied.
    /// </summary>
    private double? _initialCustomPrice;
    private bool _isPriceCustom;
    /// <summary>
    /// Steps from the origin price, meaningful only while _isPriceCustom is true. It is reset to
    /// zero whenever market mode is entered, so it is zero each time the step methods start custom
    /// mode.
    /// </summary>
    private int _distanceFromOriginPrice;
    /// <summary>
    /// Dirty flag: set whenever the step or the origin changes, cleared after GetCustomPrice
    /// recomputes.
    /// </summary>
    private bool _toUpdateLastCustomPrice;

    private PriceOutput(IMarketDataProvider marketDataProvider,
                        ITickSizeProvider tickSizeProvider,
                        IPriceCalculatorFactory priceCalculatorFactory,
                        string fullSymbol)
    {
      _marketDataProvider = marketDataProvider;
      _tickSizeProvider = tickSizeProvider;
      _priceCalculator = priceCalculatorFactory.Create();
      _fullSymbol = fullSymbol;

      _lastOriginPrice = null;
      // A fresh list that no observer can return, so the first updatePriceCalculator call always
      // sees a different reference and pushes the real tick sizes.
      _lastTickSizeData = new List<TickSizeData>();
      _lastCustomPrice = null;
      _initialCustomPrice = null;
      _isPriceCustom = false;
      _distanceFromOriginPrice = 0;
      _toUpdateLastCustomPrice = false;
    }

    //-----------------------------------------------------------------------
    public void Release()
    {
      this.unsubscribe();
    }

    //-----------------------------------------------------------------------
    public static PriceOutput Create(
      IMarketDataProvider marketDataProvider,
      ITickSizeProvider tickSizeProvider,
      IPriceCalculatorFactory priceCalculatorFactory,
      string fullSymbol)
    {
      var priceOutput = new PriceOutput(marketDataProvider, tickSizeProvider, priceCalculatorFactory, fullSymbol);

      priceOutput.subscribe();

      return priceOutput;
    }

    //-----------------------------------------------------------------------
    public ValueRequestState State
    {
      get
      {
        return (_compositeStateProvider == null)
          ? default(ValueRequestState)
          : ObserverStatusConverter.Convert(_compositeStateProvider.GetState().Status);
      }
    }

    //-----------------------------------------------------------------------
    public bool IsPriceCustom
    {
      get { return _isPriceCustom; }
    }

    //-----------------------------------------------------------------------
    public double? GetCustomPrice()
    {
      if (this.State != ValueRequestState.STATE_DONE)
      {
        return null;
      }

      if (_toUpdateLastCustomPrice)
      {
        // Lazy recompute. For example, after two increases from market mode the step is 1, and the
        // calculator's price at step 1 is cached here. Later calls return that cached value until
        // the step changes again.
        _lastCustomPrice = _priceCalculator.GetPrice(_distanceFromOriginPrice);
      }

      _toUpdateLastCustomPrice = false;
      return _lastCustomPrice;
    }

    //-----------------------------------------------------------------------
    public MarketData GetMarketData()
    {
      return (this.State != ValueRequestState.STATE_DONE)
        ? MarketData.Empty
        : _marketDataObserver.GetLast();
    }

    //-----------------------------------------------------------------------
    public double? GetPriceAtDistanceFromCustom(int distance)
    {
      if (this.State != ValueRequestState.STATE_DONE)
      {
        return null;
      }

      // Neighbouring prices are only defined around a custom price; in market mode the request is
      // logged and answered with null.
      if (!_isPriceCustom)
      {
        Log.Error(
          "[PriceOutput.GetPriceAtDistanceFromCustom] Request is not expected in non-custom mode. Symbol:{0}, Distance:{1}.",
          _fullSymbol, distance);
        return null;
      }

      // For example, a custom price at step 3 and a distance of -2 asks the calculator for step 1;
      // the stored step is not changed.
      return _priceCalculator.GetPrice(_distanceFromOriginPrice + distance);
    }

    //-----------------------------------------------------------------------
    public void IncreaseCustomPriceDistance()
    {
      if (this.State != ValueRequestState.STATE_DONE)
      {
        return;
      }

      // Stepping up starts from the ask. The first call only enters custom mode at the origin
      // itself; each later call adds one step.
      changeCustomPriceDistance(PriceType.Ask, 1);
    }

    //-----------------------------------------------------------------------
    public void DecreaseCustomPriceDistance()
    {
      if (this.State != ValueRequestState.STATE_DONE)
      {
        return;
      }

      // Stepping down starts from the bid, mirroring the ask case above.
      changeCustomPriceDistance(PriceType.Bid, -1);
    }

    //-----------------------------------------------------------------------
    public void SetCustomPrice(double price)
    {
      if (this.State != ValueRequestState.STATE_DONE)
      {
        // Not ready yet: the price is stored so onStateChanged can apply it later; a later call
        // overwrites an earlier one.
        _initialCustomPrice = price;
        return;
      }

      _initialCustomPrice = null;
      // Absolute prices are always measured from the current ask, refreshed here.
      updatePriceCalculator(PriceType.Ask);
      var distance = _priceCalculator.GetDistance(price);

      // If the calculator cannot place the price, the output keeps its previous mode and step.
      if (!distance.HasValue)
      {
        return;
      }

      _distanceFromOriginPrice = distance.Value;
      _isPriceCustom = true;
      _toUpdateLastCustomPrice = true;
    }

    //-----------------------------------------------------------------------
    public void SwitchToMarketPrice()
    {
      // Subscriptions and the calculator's origin stay as they are; the next entry into custom
      // mode refreshes the origin.
      _isPriceCustom = false;
      _distanceFromOriginPrice = 0;
      _toUpdateLastCustomPrice = false;
      _lastCustomPrice = null;
    }

    //-----------------------------------------------------------------------
    private void subscribe()
    {
      _marketDataObserver = _marketDataProvider.Subscribe(_fullSymbol);
      _tickSizeDataObserver = _tickSizeProvider.Subscribe(_fullSymbol);

      // The name strings only label each observer inside its state provider.
      var observerStateProviders = new List<IObserverStateProvider>
        {
          new ObserverStateProvider<MarketData>(_marketDataObserver, "_marketDataObserver"),
          new ObserverStateProvider<IEnumerable<TickSizeData>>(_tickSizeDataObserver, "_tickSizeDataObserver")
        };

      _compositeStateProvider = CompositeObserverStateProvider.Create(observerStateProviders,
        StateAggregator.CreateStrongAggregator());
      // Only state changes are handled here; price values are pulled on demand through GetLast.
      _compositeStateProvider.StateChanged += onStateChanged;
    }

    //-----------------------------------------------------------------------
    private void unsubscribe()
    {
      // Cleared first so a released output never returns an old custom price.
      _lastCustomPrice = null;

      if (_compositeStateProvider != null)
      {
        // Unhooking before releasing stops onStateChanged from running while the output is being
        // torn down.
        _compositeStateProvider.StateChanged -= onStateChanged;
        _compositeStateProvider.Release();
        _compositeStateProvider = null;
      }

      if (_marketDataObserver != null)
      {
        _marketDataObserver.Release();
        _marketDataObserver = null;
        // Cached calculator inputs are reset together with the observer they came from.
        _lastOriginPrice = null;
      }

      if (_tickSizeDataObserver != null)
      {
        _tickSizeDataObserver.Release();
        _tickSizeDataObserver = null;
        _lastTickSizeData = new List<TickSizeData>();
      }
    }

    //-----------------------------------------------------------------------
    private void onStateChanged(object sender, DataEventArgs<ObserverState> e)
    {
      // Goes back through SetCustomPrice, which checks State itself; if that does not yet convert
      // to STATE_DONE, the price is stored again and waits for the next change.
      if (e.Data.Status == ObserverStatus.InMemory && _initialCustomPrice.HasValue)
      {
        this.SetCustomPrice(_initialCustomPrice.Value);
      }
    }

    //-----------------------------------------------------------------------
    private void changeCustomPriceDistance(PriceType originPriceType, int distanceDelta)
    {
      if (!_isPriceCustom)
      {
        // Entering custom mode fixes the origin from the chosen side, and the step stays at zero,
        // so the custom price starts at the origin itself.
        updatePriceCalculator(originPriceType);
        _isPriceCustom = true;
      }
      else
      {
        // Already custom: move one step from the origin captured when custom mode began; the
        // origin is not refreshed here.
        _distanceFromOriginPrice += distanceDelta;
      }

      _toUpdateLastCustomPrice = true;
    }

    //-----------------------------------------------------------------------
    // NOTE: Origin price should be updated before usage.
    private void updatePriceCalculator(PriceType priceType)
    {
      // Reference comparison: the calculator is only given new tick sizes when the observer
      // returns a different collection instance.
      var tickSizeData = _tickSizeDataObserver.GetLast();
      if (!ReferenceEquals(tickSizeData, _lastTickSizeData))
      {
        _lastTickSizeData = tickSizeData;
        _priceCalculator.SetTickSizeData(tickSizeData);
      }

      var originPrice = _marketDataObserver.GetLast().GetOriginPrice(priceType);
      // Comparison of nullable values, so a change from null to a value, or back, also counts as a
      // change.
      if (originPrice != _lastOriginPrice)
      {
        _lastOriginPrice = originPrice;
        _priceCalculator.UpdateOriginPrice(originPrice);
      }
    }
  }
}
