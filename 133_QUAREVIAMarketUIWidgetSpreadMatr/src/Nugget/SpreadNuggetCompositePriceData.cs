/*
 * Combines two quote dispatchers into one price view. For each side it picks whichever dispatcher
 * currently has the better price, with volume breaking ties. UpdateData first refreshes those
 * choices and then reads prices, volumes and working orders through AskDispatcher and
 * BidDispatcher, so each side may come from a different dispatcher. The secondary dispatcher may
 * be null, in which case the primary is always used. Subscription changes are applied to both
 * dispatchers, and orders position is summed across them.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget {
  internal class SpreadNuggetCompositePriceData : SpreadNuggetPriceData, ISpreadNuggetCompositePriceData {
    #region Private fields
    private readonly IQuoteDispatcher _secondaryDispatcher;
    private bool _isPrimaryAskBest = true;
    private bool _isPrimaryBidBest = true;
    #endregion Private fields

    #region Internal properties
    bool ISpreadNuggetCompositePriceData.IsPrimaryDispatcherUsedForAsk => _isPrimaryAskBest;
    bool ISpreadNuggetCompositePriceData.IsPrimaryDispatcherUsedForBid => _isPrimaryBidBest;

    IQuoteDispatcher ISpreadNuggetCompositePriceData.AskDispatcher => AskDispatcher;
    IQuoteDispatcher ISpreadNuggetCompositePriceData.BidDispatcher => BidDispatcher;

    protected override IQuoteDispatcher AskDispatcher
      => _isPrimaryAskBest ? _primaryDispatcher : _secondaryDispatcher;

    protected override IQuoteDispatcher BidDispatcher
      => _isPrimaryBidBest ? _primaryDispatcher : _secondaryDispatcher;
    #endregion Internal properties

    #region Contructors
    public SpreadNuggetCompositePriceData(IQuoteDispatcher primarySpreadDispatcher
      , IQuoteDispatcher secondarySpreadDispatcher, IMaxValueCalculator maxTradedVolumeCalculator)
      : base(primarySpreadDispatcher, maxTradedVolumeCalculator)
    {
      _secondaryDispatcher = secondarySpreadDispatcher;
      // Marks the implied and explicit figures as unavailable for both sides from the start.
      _areAskImpliedExplicitAvailable = false;
      _areBidImpliedExplicitAvailable = false;
    }
    #endregion Contructors

    #region Protected methods
    /// <summary>
    /// The unsubscribing checks compare the old _currentLevel with the new level, so _currentLevel
    /// must be updated only after them. Dropping the DomVolume level clears implied and explicit
    /// availability, and dropping the working-order level resets both working-order states to
    /// Unknown.
    /// </summary>
    protected override void AdjustSubscription(MarketDataSubscriptionLevel level)
    {
      // Adjust subscription for both auxilary objects
      AdjustSubscription(_primaryDispatcher, level);

      if(_secondaryDispatcher != null)
        AdjustSubscription(_secondaryDispatcher, level);

      // Clear variables for each subscription
      if(SubscriptionLevelUtils.IsUnsubscribing(_currentLevel, level
          , MarketDataSubscriptionLevel.DomVolume))
      {
        _areAskImpliedExplicitAvailable = false;
        _areBidImpliedExplicitAvailable = false;
      }

      bool workingOrdersUnsubscription = SubscriptionLevelUtils.IsUnsubscribing(_currentLevel, level,
          MarketDataSubscriptionLevel.BothWorkingOrderStates);

      if(workingOrdersUnsubscription)
      {
        _workingBuyOrdersData = WorkingOrdersData.Unknown;
        _workingSellOrdersData = WorkingOrdersData.Unknown;
      }

      // When only the position level is dropped, working-orders data are still treated as known
      // unless that level was dropped too.
      if(SubscriptionLevelUtils.IsUnsubscribing(_currentLevel, level,
          MarketDataSubscriptionLevel.OrdersPosition))
        UpdateOrdersPosition(false, !workingOrdersUnsubscription);

      _currentLevel = level;
      // Each dispatcher applies the new subscription only after the level has been stored.
      _primaryDispatcher.AdjustSubscription();
      if(_secondaryDispatcher != null) _secondaryDispatcher.AdjustSubscription();
    }

    protected override void UpdateData(bool isForcedUpdate)
    {
      if(isForcedUpdate || SubscriptionLevelUtils.IsSubscribedToLevel(_currentLevel, MarketDataSubscriptionLevel.BidAskPrice)
      || SubscriptionLevelUtils.IsSubscribedToLevel(_currentLevel, MarketDataSubscriptionLevel.DomVolume))
      {
        // The best-side flags are recalculated before any read, because AskDispatcher and
        // BidDispatcher switch on them.
        _isPrimaryAskBest = calculateIsPrimaryPriceBest(isAsk: true);
        _isPrimaryBidBest = calculateIsPrimaryPriceBest(isAsk: false);
      }

      if(AskDispatcher == null || BidDispatcher == null)
        return;

      if(isForcedUpdate || SubscriptionLevelUtils.IsSubscribedToLevel(_currentLevel, MarketDataSubscriptionLevel.BidAskPrice))
      {
        _askPrice = AskDispatcher.AskPrice;
        _bidPrice = BidDispatcher.BidPrice;

        _askString = PriceToString(_askPrice, AskDispatcher);
        _bidString = PriceToString(_bidPrice, BidDispatcher);

        // Tick direction always comes from the primary dispatcher, whichever side is best.
        _tickDirection = _primaryDispatcher.TickDirection;
      }
      if(isForcedUpdate || SubscriptionLevelUtils.IsSubscribedToLevel(_currentLevel, MarketDataSubscriptionLevel.DomVolume))
      {
        _askVolume = AskDispatcher.AskCombinedVolume;
        _bidVolume = BidDispatcher.BidCombinedVolume;
        UpdateVolumeStrings();
      }
      bool isOrdersPositionDataKnown =
        SubscriptionLevelUtils.IsSubscribedToLevel(_currentLevel, MarketDataSubscriptionLevel.BothWorkingOrderStates);

      if(isForcedUpdate || isOrdersPositionDataKnown)
      {
        // Buy working orders follow the bid dispatcher and sell working orders follow the ask
        // dispatcher, matching the side each order would rest on.
        _workingBuyOrdersData = BidDispatcher.WorkingBuyOrdersData;
        _workingSellOrdersData = AskDispatcher.WorkingSellOrdersData;
      }

      if(isForcedUpdate || SubscriptionLevelUtils.IsSubscribedToLevel(_currentLevel, MarketDataSubscriptionLevel.OrdersPosition))
        UpdateOrdersPosition(true, isOrdersPositionDataKnown);
    }

    /// <summary>
    /// The base call fills in the primary position; the secondary position is then computed into a
    /// local and summed with it.
    /// </summary>
    protected override void UpdateOrdersPosition(bool isOrdersPositionDataKnown,
      bool isWorkingOrdersDataKnown)
    {
      base.UpdateOrdersPosition(isOrdersPositionDataKnown, isWorkingOrdersDataKnown);

      if(_secondaryDispatcher == null)
        return;

      OrdersPositionData secondaryOrderPosData = OrdersPositionData.UnknownPosition;
      UpdateOrdersPosition(ref secondaryOrderPosData, _secondaryDispatcher,
        isOrdersPositionDataKnown, isWorkingOrdersDataKnown);

      _ordersPosition = OrdersPositionData.SummarizePositions(_ordersPosition, secondaryOrderPosData);
    }
    #endregion Protected methods

    #region Private methods
    /// <summary>
    /// A lower ask or a higher bid wins. An invalid secondary price picks the primary, and an
    /// invalid primary price picks the secondary.
    /// </summary>
    private bool calculateIsPrimaryPriceBest(bool isAsk)
    {
      if(_secondaryDispatcher == null)
        return true;

      double primaryPrice, secondaryPrice;
      decimal primaryVolume, secondaryVolume;
      bool isPricePriorityGreater;
      if(isAsk)
      {
        primaryPrice = _primaryDispatcher.AskPrice;
        secondaryPrice = _secondaryDispatcher.AskPrice;
        primaryVolume = _primaryDispatcher.AskCombinedVolume;
        secondaryVolume = _secondaryDispatcher.AskCombinedVolume;
        isPricePriorityGreater = primaryPrice < secondaryPrice;
      }
      else
      {
        primaryPrice = _primaryDispatcher.BidPrice;
        secondaryPrice = _secondaryDispatcher.BidPrice;
        primaryVolume = _primaryDispatcher.BidCombinedVolume;
        secondaryVolume = _secondaryDispatcher.BidCombinedVolume;
        isPricePriorityGreater = primaryPrice > secondaryPrice;
      }

      if(PriceVolumePair.IsInvalidPrice(secondaryPrice))
        return true;

      if(PriceVolumePair.IsInvalidPrice(primaryPrice))
        return false; // primary is invalid but we already checked secondary;

      //if prices are different, we selected anyway
      if(isPricePriorityGreater)
        return true;

      // On equal prices, a volume of decimal.MinValue counts as unknown and loses. Otherwise the
      // larger volume wins, and the primary wins ties: asks of 101.5 with volumes 10 and 20 pick
      // the secondary.
      if(DoubleUtility.Compare(primaryPrice, secondaryPrice) == 0)
      {
        // Primary and secondary prices are equal
        // select the one with a non-null volume
        if(secondaryVolume == decimal.MinValue)
          return true; //primary is better, because primary is not null so we should ignore unknown
        if(primaryVolume == decimal.MinValue)
          return false;

        // If both volumes are specified
        // select the one with the big volume
        return primaryVolume >= secondaryVolume;
      }
      // Reached only when the secondary price is strictly better.
      return false;
    }
    #endregion Private methods
  }
}
