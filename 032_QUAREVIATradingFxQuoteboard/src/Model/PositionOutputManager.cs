/*
 * Keeps one PositionOutput for each symbol that may currently be traded. Each is built from the
 * symbol's specification, the position tracking type of its root and the current trading account.
 * The caller adds and removes symbols alongside the symbol manager. Any change of connection
 * status, trading enablement or account tears down every output and rebuilds them for all ids the
 * symbol manager lists, so each subscription carries the account and permission in force when it
 * was made.
 */
namespace QUAREVIA.Trading.FxQuoteboard.Model
{
  using System.Collections.Generic;
  using System.Linq;
  using QUAREVIA.Framework.Domain.DataContract.Observers;
  using QUAREVIA.Market.Domain.Data;
  using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
  using QUAREVIA.Trading.FxQuoteboard.Domain;
  using QUAREVIA.Trading.FxQuoteboard.ModelContract;

  //=========================================================================
  // Position output manager.
  //=========================================================================
  internal sealed class PositionOutputManager : IReleasable
  {

    private readonly SymbolManager _symbolManager;
    private readonly TradingStateManager _tradingStateManager;
    private readonly IAggregatingPositionProvider _aggregatingPositionProvider;
    private readonly IContractRootSettingsProvider _contractRootSettingsProvider;
    /// <summary>
    /// Holds only symbols that passed the trading check; a missing key means trading was not
    /// allowed when the symbol was added, or the symbol was removed.
    /// </summary>
    private readonly IDictionary<SymbolId, PositionOutput> _symbolIdToPositionOutput;

    public PositionOutputManager(
      SymbolManager symbolManager,
      TradingStateManager tradingStateManager,
      IAggregatingPositionProvider aggregatingPositionProvider,
      IContractRootSettingsProvider contractRootSettingsProvider)
    {
      _symbolManager = symbolManager;
      _tradingStateManager = tradingStateManager;
      _aggregatingPositionProvider = aggregatingPositionProvider;
      _contractRootSettingsProvider = contractRootSettingsProvider;
      _symbolIdToPositionOutput = new Dictionary<SymbolId, PositionOutput>();
    }

    //-----------------------------------------------------------------------
    public void AddSymbol(SymbolId symbolId)
    {
      addOutput(symbolId);
    }

    //-----------------------------------------------------------------------
    public void RemoveSymbol(SymbolId symbolId)
    {
      removeOutput(symbolId);
    }

    //-----------------------------------------------------------------------
    public void ReplaceSymbol(SymbolId symbolId)
    {
      // Removing first is required because addOutput uses Dictionary.Add, which throws on a key
      // already present.
      this.RemoveSymbol(symbolId);

      this.AddSymbol(symbolId);
    }

    //-----------------------------------------------------------------------
    public bool HasRequestsInProgress
    {
      get
      {
        // True while at least one subscription is still waiting; an empty map gives false.
        return _symbolIdToPositionOutput.Values.Any(
          output => output.State == ValueRequestState.STATE_IN_PROGRESS);
      }
    }

    //-----------------------------------------------------------------------
    public PositionOutput GetPositionOutput(SymbolId symbolId)
    {
      PositionOutput positionOutput;
      // Null for symbols without an output, for example those where trading is not allowed.
      _symbolIdToPositionOutput.TryGetValue(symbolId, out positionOutput);

      return positionOutput;
    }

    //-----------------------------------------------------------------------
    public void OnTradingConnectionStatusChanged()
    {
      replaceOutputs();
    }

    //-----------------------------------------------------------------------
    public void OnTradingEnablementChanged()
    {
      replaceOutputs();
    }

    //-----------------------------------------------------------------------
    public void OnTradingAccountChanged()
    {
      replaceOutputs();
    }

    //-----------------------------------------------------------------------
    public void Release()
    {
      removeOutputs();
    }

    //-----------------------------------------------------------------------
    private void addOutputs()
    {
      // Ids come from the symbol manager, not from this map, so symbols skipped earlier are
      // checked again on every rebuild.
      foreach (var symbolId in _symbolManager.GetSymbolIds())
      {
        this.addOutput(symbolId);
      }
    }

    //-----------------------------------------------------------------------
    private void addOutput(SymbolId symbolId)
    {
      // Symbols that may not be traded get no subscription and no map entry.
      if (!_tradingStateManager.IsTradingAllowed(symbolId))
      {
        return;
      }

      var symbolSpecification = _symbolManager.GetSymbolSpecification(symbolId);
      // The tracking type is looked up by root symbol, so every contract sharing a root gets the
      // same setting.
      var positionTrackingType = _contractRootSettingsProvider.GetPositionTrackingType(symbolSpecification.RootSymbol);
      var positionOutput = PositionOutput.Create(_aggregatingPositionProvider, _tradingStateManager.GetTradingAccountId(),
        symbolSpecification.FullSymbol, positionTrackingType);
      // Add throws if this id already has an output; ReplaceSymbol and replaceOutputs remove first
      // for this reason.
      _symbolIdToPositionOutput.Add(symbolId, positionOutput);
    }

    //-----------------------------------------------------------------------
    private void removeOutputs()
    {
      foreach (var symbolId in _symbolManager.GetSymbolIds())
      {
        this.removeOutput(symbolId);
      }
    }

    //-----------------------------------------------------------------------
    private void removeOutput(SymbolId symbolId)
    {
      PositionOutput positionOutput;
      _symbolIdToPositionOutput.TryGetValue(symbolId, out positionOutput);

      // Unknown ids are ignored, so removing twice or removing a symbol that never got an output
      // does nothing.
      if (positionOutput != null)
      {
        positionOutput.Release();
        _symbolIdToPositionOutput.Remove(symbolId);
      }
    }

    //-----------------------------------------------------------------------
    private void replaceOutputs()
    {
      // Removal runs first so each rebuilt id is free in the map and the old subscriptions are
      // released before new ones are made with the current account.
      removeOutputs();

      addOutputs();
    }
  }
}
