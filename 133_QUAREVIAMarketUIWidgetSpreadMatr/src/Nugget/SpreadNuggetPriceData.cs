/*
 * Caches one spread-matrix cell's prices, volumes, traded volume and order state, all read from a
 * quote dispatcher, as values and display strings. The construction-time UpdateData(true) fills
 * every field regardless of subscription. AdjustSubscription compares the new level with
 * _currentLevel to attach or detach dispatcher events, and only then stores the level. Later calls
 * to UpdateData(false) refresh only the parts whose level flags are set. Every dispatcher event
 * ends in DataChanged. The owner is expected to respond by calling UpdateData and reading the
 * explicit interface members. decimal.MinValue marks an unknown volume throughout.
 */
using System;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
  internal class SpreadNuggetPriceData : ISpreadNuggetPriceData
  {
    #region Construction and destruction

    /// <summary>
    /// Only the calculator is null-checked here. The forced update calls the virtual
    /// UpdatePriceData, so a derived override runs before the derived constructor body has set its
    /// own fields.
    /// </summary>
    public SpreadNuggetPriceData(IQuoteDispatcher dispatcher, IMaxValueCalculator maxTradedVolumeCalculator)
    {
      maxTradedVolumeCalculator.VerifyArgumentNotNull("maxTradedVolumeCalculator");
      _maxTradedVolumeCalculator = maxTradedVolumeCalculator;
      _primaryDispatcher = dispatcher;
      UpdateData(true);
    }

    #endregion

    #region ISpreadNuggetPriceData members

    void ISpreadNuggetPriceData.AdjustSubscription(MarketDataSubscriptionLevel level)
    {
      AdjustSubscription(level);
    }

    void ISpreadNuggetPriceData.UpdateData()
    {
      UpdateData(false);
    }

    string ISpreadNuggetPriceData.AskString
    {
      get { return _askString; }
    }

    string ISpreadNuggetPriceData.BidString
    {
      get { return _bidString; }
    }

    double ISpreadNuggetPriceData.AskPrice
    {
      get { return _askPrice; }
    }

    double ISpreadNuggetPriceData.BidPrice
    {
      get { return _bidPrice; }
    }

    decimal ISpreadNuggetPriceData.AskVolume
    {
      get { return _askVolume; }
    }

    decimal ISpreadNuggetPriceData.BidVolume
    {
      get { return _bidVolume; }
    }

    decimal ISpreadNuggetPriceData.AskImpliedToCombinedRatio
    {
      get { return _askImpliedToCombinedRatio; }
    }

    bool ISpreadNuggetPriceData.AreAskImpliedExplicitAvailable
    {
      get { return _areAskImpliedExplicitAvailable; }
    }

    decimal ISpreadNuggetPriceData.BidImpliedToCombinedtRatio
    {
      get { return _bidImpliedToCombinedRatio; }
    }

    bool ISpreadNuggetPriceData.AreBidImpliedExplicitAvailable
    {
      get { return _areBidImpliedExplicitAvailable; }
    }

    string ISpreadNuggetPriceData.ImpliedBidVolumeString
    {
      get { return _impliedBidVolumeString; }
    }

    string ISpreadNuggetPriceData.ExplicitBidVolumeString
    {
      get { return _explicitBidVolumeString; }
    }

    string ISpreadNuggetPriceData.ImpliedAskVolumeString
    {
      get { return _impliedAskVolumeString; }
    }

    string ISpreadNuggetPriceData.ExplicitAskVolumeString
    {
      get { return _explicitAskVolumeString; }
    }

    decimal ISpreadNuggetPriceData.TradedVolume
    {
      get { return _tradedVolume; }
    }

    string ISpreadNuggetPriceData.TradedVolumeString
    {
      get { return _tradedVolumeString; }
    }

    decimal ISpreadNuggetPriceData.TradedVolumeToMaximumRatio
    {
      get { return _tradedVolumeToMaximumRatio; }
    }

    OrdersPositionData ISpreadNuggetPriceData.OrdersPosition
    {
      get { return _ordersPosition; }
    }

    WorkingOrdersData ISpreadNuggetPriceData.WorkingBuyOrdersData
    {
      get { return _workingBuyOrdersData; }
    }

    WorkingOrdersData ISpreadNuggetPriceData.WorkingSellOrdersData
    {
      get { return _workingSellOrdersData; }
    }

    string ISpreadNuggetPriceData.AskVolumeString
    {
      get { return _askVolumeString; }
    }

    string ISpreadNuggetPriceData.BidVolumeString
    {
      get { return _bidVolumeString; }
    }

    /// <summary>
    /// Strings are rebuilt on change because the text shown for an unknown volume depends on this
    /// flag.
    /// </summary>
    bool ISpreadNuggetPriceData.AreVolumesDisplayedOnButtons
    {
      get { return _areVolumesDisplayedOnButtons; }
      set
      {
        if (_areVolumesDisplayedOnButtons != value)
        {
          _areVolumesDisplayedOnButtons = value;
          UpdateVolumeStrings();
        }
      }
    }

    ChangeDirection ISpreadNuggetPriceData.TickDirection
    {
      get { return _tickDirection; }
    }

    double ISpreadNuggetPriceData.High
    {
      get { return _high; }
    }

    double ISpreadNuggetPriceData.Low
    {
      get { return _low; }
    }

    public event EventHandler DataChanged;

    /// <summary>
    /// True only when both the ask price and the bid price pass IsValidPrice.
    /// </summary>
    bool ISpreadNuggetPriceData.ArePricesNotEmpty
    {
      get { return PriceVolumePair.IsValidPrice(_askPrice) && PriceVolumePair.IsValidPrice(_bidPrice); }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Used only to format the combined ask volume string; derived types may return another
    /// dispatcher.
    /// </summary>
    protected virtual IQuoteDispatcher AskDispatcher
    {
      get { return _primaryDispatcher; }
    }

    protected virtual IQuoteDispatcher BidDispatcher
    {
      get { return _primaryDispatcher; }
    }

    #endregion

    #region Methods to be overridden

    /// <summary>
    /// Each block refreshes one kind of data, either when forced or when its flag is set in
    /// _currentLevel. The others keep their last values.
    /// </summary>
    protected virtual void UpdateData(bool isForcedUpdate)
    {
      UpdatePriceData(isForcedUpdate);

      if (isForcedUpdate ||
          SubscriptionLevelUtils.IsSubscribedToLevel(
            _currentLevel, MarketDataSubscriptionLevel.DomVolume))
      {
        _askVolume = _primaryDispatcher.AskCombinedVolume;
        _bidVolume = _primaryDispatcher.BidCombinedVolume;

        decimal askImpliedVolume = _primaryDispatcher.AskImpliedVolume;
        decimal askExplicitVolume = _primaryDispatcher.AskExplicitVolume;
        // The combined volume must be non-zero because it is the divisor below, and decimal
        // division by zero throws.
        _areAskImpliedExplicitAvailable =
          askImpliedVolume != decimal.MinValue &&
          askExplicitVolume != decimal.MinValue &&
          _askVolume != decimal.Zero;

        decimal bidImpliedVolume = _primaryDispatcher.BidImpliedVolume;
        decimal bidExplicitVolume = _primaryDispatcher.BidExplicitVolume;
        _areBidImpliedExplicitAvailable =
          bidImpliedVolume != decimal.MinValue &&
          bidExplicitVolume != decimal.MinValue &&
          _bidVolume != decimal.Zero;

        if (_areAskImpliedExplicitAvailable)
        {
          // Clamped to 0..1. For example, implied 50 of combined 200 gives 0.25, and implied 300
          // of 200 gives 1. When the data is unavailable, the previous ratio is kept.
          _askImpliedToCombinedRatio =
            Math.Max(decimal.Zero, Math.Min(decimal.One, askImpliedVolume / _askVolume));
        }
        if (_areBidImpliedExplicitAvailable)
        {
          _bidImpliedToCombinedRatio =
            Math.Max(decimal.Zero, Math.Min(decimal.One, bidImpliedVolume / _bidVolume));
        }

        // This call only formats the combined volumes; the implied and explicit strings are set
        // just after it.
        UpdateVolumeStrings();
        _impliedBidVolumeString = VolumeToString(bidImpliedVolume, _primaryDispatcher);
        _impliedAskVolumeString = VolumeToString(askImpliedVolume, _primaryDispatcher);
        _explicitBidVolumeString = VolumeToString(bidExplicitVolume, _primaryDispatcher);
        _explicitAskVolumeString = VolumeToString(askExplicitVolume, _primaryDispatcher);
      }

      if (isForcedUpdate ||
          SubscriptionLevelUtils.IsSubscribedToLevel(
            _currentLevel, MarketDataSubscriptionLevel.TradedVolume))
      {
        // The old value is captured before it is overwritten, because UpdateMaxTradedVolume needs
        // both values.
        decimal oldVolume = _tradedVolume;
        _tradedVolume = _primaryDispatcher.TotalTradedVolume;
        _tradedVolumeString = VolumeToString(_tradedVolume, _primaryDispatcher);
        UpdateMaxTradedVolume(oldVolume, _tradedVolume);

        // Example: traded 30 against a maximum of 120 gives 0.25. An unknown volume or a zero
        // maximum (which would divide by zero) gives 0.
        if (_tradedVolume != decimal.MinValue &&
            _maxTradedVolumeCalculator.MaxValue != decimal.Zero)
        {
          _tradedVolumeToMaximumRatio =
            Math.Max(decimal.Zero, Math.Min(decimal.One, _tradedVolume / _maxTradedVolumeCalculator.MaxValue));
        }
        else
          _tradedVolumeToMaximumRatio = decimal.Zero;
      }

      // Computed once and reused as the "working orders known" flag for the position update.
      bool isSubscribedToBothWorkingOrderStates =
        SubscriptionLevelUtils.IsSubscribedToLevel(
          _currentLevel, MarketDataSubscriptionLevel.BothWorkingOrderStates);
      if (isForcedUpdate ||
          SubscriptionLevelUtils.IsSubscribedToLevel(
            _currentLevel, MarketDataSubscriptionLevel.OrdersPosition))
      {
        UpdateOrdersPosition(true, isSubscribedToBothWorkingOrderStates);
      }

      if (isForcedUpdate || isSubscribedToBothWorkingOrderStates)
      {
        _workingBuyOrdersData = _primaryDispatcher.WorkingBuyOrdersData;
        _workingSellOrdersData = _primaryDispatcher.WorkingSellOrdersData;
      }
    }

    /// <summary>
    /// Every comparison uses the old _currentLevel, so the new level must be stored only after
    /// them. The dispatcher is asked to adjust last, after all handlers are in place.
    /// </summary>
    protected virtual void AdjustSubscription(MarketDataSubscriptionLevel level)
    {
      AdjustSubscription(_primaryDispatcher, level);

      if (SubscriptionLevelUtils.IsUnsubscribing(_currentLevel, level, MarketDataSubscriptionLevel.DomVolume))
      {
        // Leaving DomVolume drops the implied/explicit split, while the volume values stay cached.
        _areAskImpliedExplicitAvailable = false;
        _areBidImpliedExplicitAvailable = false;
      }
      if (SubscriptionLevelUtils.IsSubscribing(_currentLevel, level, MarketDataSubscriptionLevel.TradedVolume))
      {
        _primaryDispatcher.TradedVolumeChanged += tradingEntityTradedVolumeChanged;
        // Traded volume also hooks the shared max calculator, so the ratio has a maximum to divide
        // by.
        subscribeToMaxTradedVolumeCalculator();
      }
      else if (SubscriptionLevelUtils.IsUnsubscribing(_currentLevel, level, MarketDataSubscriptionLevel.TradedVolume))
      {
        _primaryDispatcher.TradedVolumeChanged -= tradingEntityTradedVolumeChanged;
        unsubscribeFromMaxTradedVolumeCalculator();
      }

      bool isUnsubscribedFromBothWorkingOrderStates =
        SubscriptionLevelUtils.IsUnsubscribing(
          _currentLevel, level, MarketDataSubscriptionLevel.BothWorkingOrderStates);
      if (isUnsubscribedFromBothWorkingOrderStates)
      {
        _workingBuyOrdersData = WorkingOrdersData.Unknown;
        _workingSellOrdersData = WorkingOrdersData.Unknown;
      }

      if (SubscriptionLevelUtils.IsUnsubscribing(_currentLevel, level, MarketDataSubscriptionLevel.OrdersPosition))
      {
        // Position becomes UnknownPosition; working orders count as known unless that subscription
        // is being dropped in the same call.
        UpdateOrdersPosition(false, !isUnsubscribedFromBothWorkingOrderStates);
      }

      _currentLevel = level;
      _primaryDispatcher.AdjustSubscription();
    }

    protected virtual void UpdatePriceData(bool isForcedUpdate)
    {
      if (isForcedUpdate || SubscriptionLevelUtils.IsSubscribedToLevel(
        _currentLevel, MarketDataSubscriptionLevel.BidAskPrice))
      {
        _askPrice = _primaryDispatcher.AskPrice;
        _bidPrice = _primaryDispatcher.BidPrice;
        _askString = PriceToString(_askPrice, _primaryDispatcher);
        _bidString = PriceToString(_bidPrice, _primaryDispatcher);
        _tickDirection = _primaryDispatcher.TickDirection;
      }
    }

    /// <summary>
    /// Derived types can override this to compute the position from other dispatchers.
    /// </summary>
    protected virtual void UpdateOrdersPosition(bool isOrdersPositionDataKnown, bool isWorkingOrdersDataKnown)
    {
      UpdateOrdersPosition(ref _ordersPosition, _primaryDispatcher, isOrdersPositionDataKnown, isWorkingOrdersDataKnown);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Feeds the shared maximum calculator. Unchanged volume is skipped unless an unsubscribe
    /// invalidated it. A drop or loss of volume first resets using the old value: for example, old
    /// 500 and new 100 calls ResetMaxValue(500) and then UpdateMaxValue(100).
    /// </summary>
    protected void UpdateMaxTradedVolume(decimal oldVolume, decimal newVolume)
    {
      if (! _isMaxTradedVolumeInvalidated && oldVolume == newVolume)
        return;

      if (oldVolume != decimal.MinValue &&
          (newVolume == decimal.MinValue || newVolume < oldVolume))
      {
        _maxTradedVolumeCalculator.ResetMaxValue(oldVolume);
      }
      if (newVolume != decimal.MinValue)
        _maxTradedVolumeCalculator.UpdateMaxValue(newVolume);

      _isMaxTradedVolumeInvalidated = false;
    }

    /// <summary>
    /// Works from _currentLevel, so it must run before that field is updated. Derived types call it
    /// with their own dispatchers. The handlers are these same methods, so += and -= pair up.
    /// </summary>
    protected void AdjustSubscription(IQuoteDispatcher dispatcher, MarketDataSubscriptionLevel level)
    {
      if (SubscriptionLevelUtils.IsSubscribing(_currentLevel, level, MarketDataSubscriptionLevel.BidAskPrice))
      {
        dispatcher.BestBidAskPriceChanged += TradingEntityBestBidAskPriceChanged;
      }
      else if (SubscriptionLevelUtils.IsUnsubscribing(_currentLevel, level, MarketDataSubscriptionLevel.BidAskPrice))
      {
        dispatcher.BestBidAskPriceChanged -= TradingEntityBestBidAskPriceChanged;
      }

      if (SubscriptionLevelUtils.IsSubscribing(_currentLevel, level, MarketDataSubscriptionLevel.DomVolume))
      {
        dispatcher.BestBidAskVolumeChanged += TradingEntityBestBidAskVolumeChanged;
      }
      else if (SubscriptionLevelUtils.IsUnsubscribing(_currentLevel, level, MarketDataSubscriptionLevel.DomVolume))
      {
        dispatcher.BestBidAskVolumeChanged -= TradingEntityBestBidAskVolumeChanged;
      }

      if (SubscriptionLevelUtils.IsSubscribing(_currentLevel, level, MarketDataSubscriptionLevel.OrdersPosition))
      {
        dispatcher.OrdersPositionChanged += TradingEntityOrdersPositionChanged;
      }
      else if (SubscriptionLevelUtils.IsUnsubscribing(_currentLevel, level, MarketDataSubscriptionLevel.OrdersPosition))
      {
        dispatcher.OrdersPositionChanged -= TradingEntityOrdersPositionChanged;
      }

      if (SubscriptionLevelUtils.IsSubscribing(_currentLevel, level, MarketDataSubscriptionLevel.BothWorkingOrderStates))
      {
        dispatcher.WorkingOrdersStateChanged += TradingEntityWorkingOrdersStateChanged;
      }
      else if (SubscriptionLevelUtils.IsUnsubscribing(_currentLevel, level, MarketDataSubscriptionLevel.BothWorkingOrderStates))
      {
        dispatcher.WorkingOrdersStateChanged -= TradingEntityWorkingOrdersStateChanged;
      }
    }

    /// <summary>
    /// This and the other dispatcher handlers forward the original event args as DataChanged, with
    /// this as sender.
    /// </summary>
    protected void TradingEntityBestBidAskPriceChanged(object sender, EventArgs e)
    {
      EventsHelper.SafeInvoke(DataChanged, this, e);
    }

    protected void TradingEntityBestBidAskVolumeChanged(object sender, EventArgs e)
    {
      EventsHelper.SafeInvoke(DataChanged, this, e);
    }

    protected void TradingEntityOrdersPositionChanged(object sender, EventArgs e)
    {
      EventsHelper.SafeInvoke(DataChanged, this, e);
    }

    protected void TradingEntityWorkingOrdersStateChanged(object sender, EventArgs e)
    {
      EventsHelper.SafeInvoke(DataChanged, this, e);
    }

    /// <summary>
    /// A known volume is wrapped in parentheses around the dispatcher's formatting. An unknown
    /// volume shows the Sell or Buy label on buttons, and otherwise UNKNOWN_VOLUME_TEXT_VALUE.
    /// </summary>
    protected void UpdateVolumeStrings()
    {
      if (_askVolume == decimal.MinValue)
      {
        _askVolumeString =
          _areVolumesDisplayedOnButtons ? UNKNOWN_ASK_VOLUME_TEXT_VALUE : UNKNOWN_VOLUME_TEXT_VALUE;
      }
      else
        _askVolumeString = String.Format("({0})", VolumeToString(_askVolume, AskDispatcher));

      if (_bidVolume == decimal.MinValue)
      {
        _bidVolumeString =
          _areVolumesDisplayedOnButtons ? UNKNOWN_BID_VOLUME_TEXT_VALUE : UNKNOWN_VOLUME_TEXT_VALUE;
      }
      else
        _bidVolumeString = String.Format("({0})", VolumeToString(_bidVolume, BidDispatcher));
    }

    /// <summary>
    /// Static and taking ref, so derived types can update position fields other than
    /// _ordersPosition. The additional description is set on the stored value after it is assigned.
    /// </summary>
    protected static void UpdateOrdersPosition(
      ref OrdersPositionData ordersPositionData, IQuoteDispatcher dispatcher,
      bool isOrdersPositionDataKnown, bool isWorkingOrdersDataKnown)
    {
      ordersPositionData =
        isOrdersPositionDataKnown ? dispatcher.OrdersPosition : OrdersPositionData.UnknownPosition;
      ordersPositionData.SetAdditionalDescription(dispatcher, isWorkingOrdersDataKnown);
    }

    #endregion

    #region Helper methods

    private void tradingEntityTradedVolumeChanged(object sender, EventArgs e)
    {
      EventsHelper.SafeInvoke(DataChanged, this, e);
    }

    private void subscribeToMaxTradedVolumeCalculator()
    {
      _maxTradedVolumeCalculator.ValueRequested += maxTradedVolumeCalculatorValueRequested;
    }

    /// <summary>
    /// Gives the current volume back to the calculator through ResetMaxValue and marks the max
    /// invalidated. The next UpdateMaxTradedVolume then re-feeds it even when the volume is
    /// unchanged.
    /// </summary>
    private void unsubscribeFromMaxTradedVolumeCalculator()
    {
      _maxTradedVolumeCalculator.ValueRequested -= maxTradedVolumeCalculatorValueRequested;
      if (_tradedVolume != decimal.MinValue)
        _maxTradedVolumeCalculator.ResetMaxValue(_tradedVolume);
      _isMaxTradedVolumeInvalidated = true;
    }

    /// <summary>
    /// Supplies this cell's volume when the calculator asks for values. It leaves e.Value untouched
    /// when the volume is unknown, and raises DataChanged when the maximum moved.
    /// </summary>
    private void maxTradedVolumeCalculatorValueRequested(object sender, ValueRequestedEventArgs e)
    {
      if (_tradedVolume != decimal.MinValue)
        e.Value = _tradedVolume;
      if (e.IsMaxValueChanged)
        EventsHelper.SafeInvoke(DataChanged, this, e);
    }

    /// <summary>
    /// Invalid prices map to UNKNOWN_TEXT_FIELD_VALUE without calling the dispatcher.
    /// </summary>
    protected static string PriceToString(double price, IQuoteDispatcher dispatcher)
    {
      dispatcher.VerifyArgumentNotNull("dispatcher");

      if (PriceVolumePair.IsInvalidPrice(price))
        return UNKNOWN_TEXT_FIELD_VALUE;

      return dispatcher.FormatPrice(price);
    }

    /// <summary>
    /// decimal.MinValue maps to UNKNOWN_TEXT_FIELD_VALUE; any other value is formatted by the
    /// dispatcher.
    /// </summary>
    protected static string VolumeToString(decimal volume, IQuoteDispatcher dispatcher)
    {
      dispatcher.VerifyArgumentNotNull("dispatcher");

      return volume == decimal.MinValue ?
        UNKNOWN_TEXT_FIELD_VALUE : dispatcher.FormatVolume(volume);
    }

    #endregion

    #region Fields

    protected const string UNKNOWN_TEXT_FIELD_VALUE = "";
    protected const string UNKNOWN_TRADED_VOLUME_TEXT_VALUE = "";
    protected const string UNKNOWN_ASK_VOLUME_TEXT_VALUE = "Sell";
    protected const string UNKNOWN_BID_VOLUME_TEXT_VALUE = "Buy";
    protected const string UNKNOWN_VOLUME_TEXT_VALUE = "( - )";

    protected readonly IQuoteDispatcher _primaryDispatcher;

    protected ChangeDirection _tickDirection;

    protected MarketDataSubscriptionLevel _currentLevel;

    protected string _askString = UNKNOWN_TEXT_FIELD_VALUE;
    protected string _bidString = UNKNOWN_TEXT_FIELD_VALUE;
    protected double _askPrice = 2147483648.0;
    protected double _bidPrice = 2147483648.0;
    protected string _askVolumeString = UNKNOWN_ASK_VOLUME_TEXT_VALUE;
    protected string _bidVolumeString = UNKNOWN_BID_VOLUME_TEXT_VALUE;
    protected decimal _askVolume = decimal.MinValue;
    protected decimal _bidVolume = decimal.MinValue;
    protected decimal _tradedVolume = decimal.MinValue;
    protected string _tradedVolumeString = UNKNOWN_TRADED_VOLUME_TEXT_VALUE;
    protected OrdersPositionData _ordersPosition = OrdersPositionData.UnknownPosition;
    protected WorkingOrdersData _workingBuyOrdersData = WorkingOrdersData.Unknown;
    protected WorkingOrdersData _workingSellOrdersData = WorkingOrdersData.Unknown;

    /// <summary>
    /// Stay at MinValue until the first time implied/explicit data is available.
    /// </summary>
    protected decimal _askImpliedToCombinedRatio = decimal.MinValue;
    protected decimal _bidImpliedToCombinedRatio = decimal.MinValue;

    protected decimal _tradedVolumeToMaximumRatio;

    protected double _high = 100.0;
    protected double _low = -100.0;

    protected string _impliedBidVolumeString = UNKNOWN_TEXT_FIELD_VALUE;
    protected string _explicitBidVolumeString = UNKNOWN_TEXT_FIELD_VALUE;
    protected string _impliedAskVolumeString = UNKNOWN_TEXT_FIELD_VALUE;
    protected string _explicitAskVolumeString = UNKNOWN_TEXT_FIELD_VALUE;

    protected readonly IMaxValueCalculator _maxTradedVolumeCalculator;

    protected bool _areVolumesDisplayedOnButtons;
    protected bool _areAskImpliedExplicitAvailable;
    protected bool _areBidImpliedExplicitAvailable;
    /// <summary>
    /// Set on leaving traded volume so that the next max update is not skipped.
    /// </summary>
    private bool _isMaxTradedVolumeInvalidated;

    #endregion
  }
}
