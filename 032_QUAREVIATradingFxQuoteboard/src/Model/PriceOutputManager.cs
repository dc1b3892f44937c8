/*
 * Owns the price outputs for every resolved symbol. Each symbol gets one PriceOutput, which holds
 * the subscriptions and the custom price state, plus a bid and an ask BidAskPriceOutput built on
 * that same PriceOutput. AddSymbol and RemoveSymbol fill and empty the three maps together under
 * the same symbol id. Custom price commands go to the shared PriceOutput, so they affect both the
 * bid and the ask view of that symbol. Connection and account changes only switch every symbol
 * back to market price and keep the subscriptions.
 */
namespace QUAREVIA.Trading.FxQuoteboard.Model
{
  using System.Collections.Generic;
  using System.Linq;
  using QUAREVIA.Framework.Domain.Data;
  using QUAREVIA.Framework.Domain.DataContract.Observers;
  using QUAREVIA.Framework.Service.CdpClientContract;
  using QUAREVIA.Market.Domain.Data;
  using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
  using QUAREVIA.Trading.FxQuoteboard.Domain;
  using QUAREVIA.Trading.FxQuoteboard.ModelContract;

  //=========================================================================
  // PriceOutputManager.
  //=========================================================================
  internal sealed class PriceOutputManager : IReleasable
  {
    private readonly SymbolManager _symbolManager;
    private readonly ICdpAdapter _cdpAdapter;
    private readonly IMarketDataProvider _marketDataProvider;
    private readonly ITickSizeProvider _tickSizeProvider;
    private readonly IPriceCalculatorFactory _priceCalculatorFactory;
    private readonly IDictionary<SymbolId, PriceOutput> _symbolIdToPriceOutput;
    /// <summary>
    /// Bid and ask views for each symbol; each wraps the PriceOutput stored under the same id.
    /// </summary>
    private readonly IDictionary<SymbolId, BidAskPriceOutput> _symbolIdToBidPriceOutput;
    private readonly IDictionary<SymbolId, BidAskPriceOutput> _symbolIdToAskPriceOutput;

    public PriceOutputManager(
      SymbolManager symbolManager,
      ICdpAdapter cdpAdapter,
      IMarketDataProvider marketDataProvider,
      ITickSizeProvider tickSizeProvider,
      IPriceCalculatorFactory priceCalculatorFactory)
    {
      _symbolManager = symbolManager;
      _cdpAdapter = cdpAdapter;
      _marketDataProvider = marketDataProvider;
      _tickSizeProvider = tickSizeProvider;
      _priceCalculatorFactory = priceCalculatorFactory;
      _symbolIdToPriceOutput = new Dictionary<SymbolId, PriceOutput>();
      _symbolIdToBidPriceOutput = new Dictionary<SymbolId, BidAskPriceOutput>();
      _symbolIdToAskPriceOutput = new Dictionary<SymbolId, BidAskPriceOutput>();
    }

    //-----------------------------------------------------------------------
    public void AddSymbol(SymbolId symbolId)
    {
      // The id must be known to the symbol manager, whose lookup returns null for an unknown id.
      var specification = _symbolManager.GetSymbolSpecification(symbolId);
      if (specification.ResolutionState != ResolutionState.Resolved)
      {
        // Unresolved symbols get no outputs at all, so every getter below returns null for them
        // until ReplaceSymbol runs again after resolution.
        return;
      }

      // The launch symbol, not the proposed one, is the one subscribed and passed to the scaled
      // views.
      var launchSymbol = specification.LaunchSymbol;

      var priceOutput = PriceOutput.Create(_marketDataProvider, _tickSizeProvider, _priceCalculatorFactory, launchSymbol);
      // Add throws for an id that already has outputs; ReplaceSymbol removes first for this
      // reason.
      _symbolIdToPriceOutput.Add(symbolId, priceOutput);

      // Both views receive the same PriceOutput, so they share its subscriptions and its custom
      // price mode.
      var bidPriceOutput = BidAskPriceOutput.Create(priceOutput, _cdpAdapter.ScaleProvider, launchSymbol, PriceType.Bid);
      _symbolIdToBidPriceOutput.Add(symbolId, bidPriceOutput);

      var askPriceOutput = BidAskPriceOutput.Create(priceOutput, _cdpAdapter.ScaleProvider, launchSymbol, PriceType.Ask);
      _symbolIdToAskPriceOutput.Add(symbolId, askPriceOutput);
    }

    //-----------------------------------------------------------------------
    public void RemoveSymbol(SymbolId symbolId)
    {
      PriceOutput priceOutput;
      // Each map is checked on its own, so ids that never got outputs, such as unresolved ones,
      // are removed without error.
      if (_symbolIdToPriceOutput.TryGetValue(symbolId, out priceOutput))
      {
        priceOutput.Release();
      }

      _symbolIdToPriceOutput.Remove(symbolId);

      BidAskPriceOutput bidPriceOutput;
      if (_symbolIdToBidPriceOutput.TryGetValue(symbolId, out bidPriceOutput))
      {
        bidPriceOutput.Release();
      }

      _symbolIdToBidPriceOutput.Remove(symbolId);

      BidAskPriceOutput askPriceOutput;
      if (_symbolIdToAskPriceOutput.TryGetValue(symbolId, out askPriceOutput))
      {
        askPriceOutput.Release();
      }

      _symbolIdToAskPriceOutput.Remove(symbolId);
    }

    //-----------------------------------------------------------------------
    public void ReplaceSymbol(SymbolId symbolId)
    {
      this.RemoveSymbol(symbolId);

      this.AddSymbol(symbolId);
    }

    //-----------------------------------------------------------------------
    public bool HasRequestsInProgress
    {
      get
      {
        // True if any of the three views is still waiting; evaluation stops at the first map that
        // has one.
        return _symbolIdToPriceOutput.Values.Any(output => output.State == ValueRequestState.STATE_IN_PROGRESS)
               || _symbolIdToBidPriceOutput.Values.Any(output => output.State == ValueRequestState.STATE_IN_PROGRESS)
               || _symbolIdToAskPriceOutput.Values.Any(output => output.State == ValueRequestState.STATE_IN_PROGRESS);
      }
    }

    //-----------------------------------------------------------------------
    public PriceOutput GetPriceOutput(SymbolId symbolId)
    {
      PriceOutput priceOutput;
      // Null when the symbol was never added or was unresolved when added; the command methods
      // below skip such symbols.
      _symbolIdToPriceOutput.TryGetValue(symbolId, out priceOutput);

      return priceOutput;
    }

    //-----------------------------------------------------------------------
    public IFxQuoteboardOutput<PriceData> GetBidPriceOutput(SymbolId symbolId)
    {
      BidAskPriceOutput bidPriceOutput;
      _symbolIdToBidPriceOutput.TryGetValue(symbolId, out bidPriceOutput);

      return bidPriceOutput;
    }

    //-----------------------------------------------------------------------
    public IFxQuoteboardOutput<PriceData> GetAskPriceOutput(SymbolId symbolId)
    {
      BidAskPriceOutput askPriceOutput;
      _symbolIdToAskPriceOutput.TryGetValue(symbolId, out askPriceOutput);

      return askPriceOutput;
    }

    //-----------------------------------------------------------------------
    public void IncreaseCustomPriceDistance(SymbolId symbolId)
    {
      PriceOutput priceOutput;
      _symbolIdToPriceOutput.TryGetValue(symbolId, out priceOutput);

      if (priceOutput != null)
      {
        priceOutput.IncreaseCustomPriceDistance();
      }
    }

    //-----------------------------------------------------------------------
    public void DecreaseCustomPriceDistance(SymbolId symbolId)
    {
      PriceOutput priceOutput;
      _symbolIdToPriceOutput.TryGetValue(symbolId, out priceOutput);

      if (priceOutput != null)
      {
        priceOutput.DecreaseCustomPriceDistance();
      }
    }

    //-----------------------------------------------------------------------
    public void SetCustomPrice(SymbolId symbolId, double price)
    {
      PriceOutput priceOutput;
      _symbolIdToPriceOutput.TryGetValue(symbolId, out priceOutput);

      if (priceOutput != null)
      {
        priceOutput.SetCustomPrice(price);
      }
    }

    //-----------------------------------------------------------------------
    public void SwitchToMarketPrice(SymbolId symbolId)
    {
      PriceOutput priceOutput;
      _symbolIdToPriceOutput.TryGetValue(symbolId, out priceOutput);

      if (priceOutput != null)
      {
        priceOutput.SwitchToMarketPrice();
      }
    }

    //-----------------------------------------------------------------------
    public void OnTradingConnectionStatusChanged()
    {
      // Only leaves custom mode for each listed symbol; subscriptions and cached data stay in
      // place.
      this.switchToMarketPrice();
    }

    //-----------------------------------------------------------------------
    public void OnTradingAccountChanged()
    {
      this.switchToMarketPrice();
    }

    //-----------------------------------------------------------------------
    public void Release()
    {
      // Releases the outputs of each id the symbol manager lists, through RemoveSymbol, which
      // ignores ids without outputs.
      foreach (var symbolId in _symbolManager.GetSymbolIds())
      {
        this.RemoveSymbol(symbolId);
      }
    }

    //-----------------------------------------------------------------------
    private void switchToMarketPrice()
    {
      // Ids without a PriceOutput are skipped inside SwitchToMarketPrice.
      foreach (var symbolId in _symbolManager.GetSymbolIds())
      {
        this.SwitchToMarketPrice(symbolId);
      }
    }
  }
}
