/*
 * Keeps the spread-nugget price data of its base, but can take bid/ask prices from a second,
 * net-change dispatcher. AdjustSubscription splits the requested level. A NetChangeBidAskPrice
 * request becomes a BidAskPrice subscription on the net-change dispatcher, and that bit is removed
 * before the base wires up the primary dispatcher. UpdatePriceData then reads prices from
 * whichever dispatcher holds the price subscription. Both dispatchers feed the same base handler,
 * so DataChanged is raised for either.
 */
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
  internal sealed class SpreadNuggetNetChangePriceData : SpreadNuggetPriceData
  {
    #region Construction and destruction

    public SpreadNuggetNetChangePriceData(IQuoteDispatcher primaryDispatcher, IQuoteDispatcher netChangeDispatcher,
                                          IMaxValueCalculator maxTradedVolumeCalculator)
      : base(primaryDispatcher, maxTradedVolumeCalculator)
    {
      _netChangeQuoteDispatcher = netChangeDispatcher;
    }

    #endregion

    #region SpreadNuggetPriceData overloading

    /// <summary>
    /// With no net-change dispatcher, the net-change tracking is skipped and only the
    /// CustomTypeNetChange bits are stripped before the base call.
    /// </summary>
    protected override void AdjustSubscription(MarketDataSubscriptionLevel level)
    {
      if (_netChangeQuoteDispatcher != null)
      {
        MarketDataSubscriptionLevel netChangeLevel = MarketDataSubscriptionLevel.None;
        if (SubscriptionLevelUtils.IsSubscribedToLevel(level,
                                                       MarketDataSubscriptionLevel.NetChangeBidAskPrice))
        {
          netChangeLevel = MarketDataSubscriptionLevel.BidAskPrice;
          // Clearing BidAskPrice stops the primary dispatcher from also delivering price changes.
          // For example, NetChangeBidAskPrice plus DomVolume leaves the base with DomVolume (minus
          // any CustomTypeNetChange bits), while the net-change dispatcher gets BidAskPrice.
          level &= ~MarketDataSubscriptionLevel.BidAskPrice;
        }

        // The new level is compared against the stored net-change level, so the handler is added
        // or removed once per transition and not on every call.
        if (SubscriptionLevelUtils.IsSubscribing(_currentNetChangeLevel, netChangeLevel,
                                                 MarketDataSubscriptionLevel.BidAskPrice))
        {
          _netChangeQuoteDispatcher.BestBidAskPriceChanged +=
            TradingEntityBestBidAskPriceChanged;
        }
        else if (SubscriptionLevelUtils.IsUnsubscribing(_currentNetChangeLevel, netChangeLevel,
                                                        MarketDataSubscriptionLevel.BidAskPrice))
        {
          _netChangeQuoteDispatcher.BestBidAskPriceChanged -=
            TradingEntityBestBidAskPriceChanged;
        }
        // The net-change level is stored before the base call, so isSubscribedToNetChange already
        // reflects the new state.
        _currentNetChangeLevel = netChangeLevel;
      }

      level &= ~MarketDataSubscriptionLevel.CustomTypeNetChange;
      base.AdjustSubscription(level);

      // Runs after the base has stored _currentLevel and adjusted the primary dispatcher.
      if (_netChangeQuoteDispatcher != null)
        _netChangeQuoteDispatcher.AdjustSubscription();
    }

    // Note: this class takes a dispatcher for transaction price and another for net change of
    //       transaction price, the class shows for the most part transaction price only and for
    //       net change subscription shows both transaction price and net change.
    //       Net change subscription gets bid and ask price via net chage quote dispatcher.
    protected override void UpdatePriceData(bool isForcedUpdate)
    {
      IQuoteDispatcher priceDispatcher = _primaryDispatcher;
      bool isNetChange = isSubscribedToNetChange();
      if (isNetChange)
        priceDispatcher = _netChangeQuoteDispatcher;

      // isNetChange must be part of this condition. In net-change mode AdjustSubscription cleared
      // BidAskPrice from _currentLevel, so the level test alone would never refresh the prices.
      if (isForcedUpdate || isNetChange ||
          SubscriptionLevelUtils.IsSubscribedToLevel(
            _currentLevel, MarketDataSubscriptionLevel.BidAskPrice))
      {
        _askPrice = priceDispatcher.AskPrice;
        _bidPrice = priceDispatcher.BidPrice;
        _askString = PriceToString(_askPrice, priceDispatcher);
        _bidString = PriceToString(_bidPrice, priceDispatcher);
        _tickDirection = priceDispatcher.TickDirection;
      }
    }

    #endregion

    #region Helper methods

    /// <summary>
    /// Reads the stored net-change level. The base constructor's forced update runs before
    /// _netChangeQuoteDispatcher is assigned, so at that point this returns false and the first
    /// prices come from the primary dispatcher.
    /// </summary>
    private bool isSubscribedToNetChange()
    {
      if (_netChangeQuoteDispatcher == null)
        return false;
      return SubscriptionLevelUtils.IsSubscribedToLevel(
        _currentNetChangeLevel, MarketDataSubscriptionLevel.BidAskPrice);
    }

    #endregion

    #region Fields

    private readonly IQuoteDispatcher _netChangeQuoteDispatcher;
    /// <summary>
    /// Holds either None or BidAskPrice, as last set by AdjustSubscription.
    /// </summary>
    private MarketDataSubscriptionLevel _currentNetChangeLevel;

    #endregion
  }
}
