/*
 * Translates the metadata manager's symbol specifications into dialect symbols. It subscribes to
 * the commodity's option group for the selected month and matches each specification by strike and
 * option type. Invoke stores a one-shot callback and starts the subscription. The callback gets
 * the full mapped list, or an empty array when the symbol is empty, the subscription fails, either
 * input is empty, or any specification has no match. The observer is released after the callback
 * runs, on CancelInvoke or Dispose, and before each new subscription. Results can arrive inside
 * Invoke itself or later through the observer's StateChanged and LastChanged events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;

using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract;

using OptionType = QUAREVIA.Options.Domain.Data.OptionType;

namespace QUAREVIA.Options.OptionWindow.Controller.OperationInvokers {

  /// <summary>
  /// Provides functionality that allows to invoke actions with dialect option symbol specifications.
  /// The invoker performs async subscription to dialect symbol data, obtains subscription results and invokes the specified subscription action.
  /// </summary>
  internal sealed class DialectOptionGroupOperationInvoker : IDisposable {

    public DialectOptionGroupOperationInvoker(ICdpAdapter cdpAdapter, IOptionMetadataManager optionMetadataManager) {
      _cdpAdapter = cdpAdapter;
      _optionMetadataManager = optionMetadataManager;
    }

    /// <summary>
    /// Replaces any pending callback. The subscription step releases the previous observer first,
    /// so an earlier request cannot deliver to the new callback.
    /// </summary>
    public void Invoke(Action<IEnumerable<SymbolSpecification>> action) {
      _dialectSymbolDataSubscriptionAction = action;
      subscribeToDialectSymbolData();
    }

    public void CancelInvoke() {
      releaseDialectSymbolDataObserver();
    }

    public void Dispose() {
      CancelInvoke();
    }

    private void invokeDialogSymbolDataSubscriptionAction(IEnumerable<SymbolSpecification> data) {
      _dialectSymbolDataSubscriptionAction?.Invoke(data);
      _dialectSymbolDataSubscriptionAction = null;
      releaseDialectSymbolDataObserver();
    }

    private void subscribeToDialectSymbolData() {
      releaseDialectSymbolDataObserver();

      var symbol = _optionMetadataManager.QuareviaOptionCommodityWithCountryCode;
      // An empty commodity symbol cannot be subscribed, so the callback gets an empty array at
      // once.
      if (string.IsNullOrEmpty(symbol)) {
        Log.Error("[DialectOptionGroupOperationInvoker.subscribeToDialectSymbolData] Option group symbol is empty.");
        invokeDialogSymbolDataSubscriptionAction(new SymbolSpecification[0]);
        return;
      }

      const InstrumentAttributes instrumentAttributes = InstrumentAttributes.DialectSymbol | InstrumentAttributes.Strike | InstrumentAttributes.OptionType;
      var monthData = _optionMetadataManager.GetSelectedMonthSpec().ToMonthData();
      Log.Info("[DialectOptionGroupOperationInvoker.subscribeToDialectSymbolData] "
               + $"Subscribing to dialect symbol data. Symbol: {symbol}/{monthData}.");
      var parameters = new OptionGroupSubscriptionParameters(null, monthData, monthData, null, null);
      _dialectSymbolDataObserver = _cdpAdapter.InstrumentGroupProvider.SubscribeOnOptionGroup(symbol, _dialectSymbolDataMapper, instrumentAttributes, parameters, EntryDuplicationMode.Include, DataUpdateMode.Writeonly);
      // If the observer has already left the in-progress state on return, its result is handled
      // now. Otherwise handling waits for StateChanged.
      if (_dialectSymbolDataObserver.GetState().Status != ObserverStatus.InProgress) {
        processCompletedRequest();
        return;
      }

      _dialectSymbolDataObserver.StateChanged += onDialectSymbolDataObserverStateChanged;
    }

    private void processCompletedRequest() {
      // A failed subscription yields an empty array. A completed one hooks LastChanged so that
      // later data pushes are reprocessed, then processes the current snapshot. Any other status
      // does nothing.
      if (_dialectSymbolDataObserver.GetState().Status == ObserverStatus.Failed) {
        Log.Error("[DialectOptionGroupOperationInvoker.processCompletedRequest] Dialect symbol data subscription failed. Symbol: {0}.", _optionMetadataManager.QuareviaOptionCommodityWithCountryCode);
        invokeDialogSymbolDataSubscriptionAction(new SymbolSpecification[0]);
      } else if (_dialectSymbolDataObserver.GetState().Status == ObserverStatus.Completed) {
        _dialectSymbolDataObserver.LastChanged += onDialectSymbolDataObserverLastChanged;
        processDialectSymbolData(_dialectSymbolDataObserver.GetLast());
      }
    }

    private void processDialectSymbolData(IEnumerable<DialectSymbolData> data) {
      var emptySpecifications = new SymbolSpecification[0];
      var symbolSpecifications = _optionMetadataManager.GetSymbolSpecifications();
      // Missing or empty data, or no specifications to map, ends the request with an empty array.
      if ((data == null) || !data.Any() || !symbolSpecifications.Any()) {
        invokeDialogSymbolDataSubscriptionAction(emptySpecifications);
        return;
      }

      // Only the first entry's IsCompleted flag is checked. While it is false the method returns
      // without invoking the callback, which leaves the observer in place for a later LastChanged.
      if (!data.First().IsCompleted) {
        return;
      }
      
      var result = new List<SymbolSpecification>(symbolSpecifications.Count());
      // Example: specifications for call 100 and put 100 each look up the row with the same strike
      // and type. If the put row is missing, the whole result is discarded and an empty array is
      // delivered.
      foreach (var symbolSpecification in symbolSpecifications) {
        var dialectSymbolData = data.FirstOrDefault(rawData => (rawData.Strike == symbolSpecification.Strike) && (rawData.OptionType == symbolSpecification.OptionType));
        if (dialectSymbolData == null) {
          Log.Warn("[DialectOptionGroupOperationInvoker.processDialectSymbolData] Dialect symbol not found for: "
                           + "QUAREVIA symbol: {0} Strike: {1} Option type: {2}", symbolSpecification.FullSymbol, symbolSpecification.Strike, symbolSpecification.OptionType);
          invokeDialogSymbolDataSubscriptionAction(emptySpecifications);
          return;
        }

        result.Add(new SymbolSpecification(dialectSymbolData.DialectSymbol, dialectSymbolData.OptionType, dialectSymbolData.Strike));
      }

      invokeDialogSymbolDataSubscriptionAction(result);
    }

    private void releaseDialectSymbolDataObserver() {
      // Both handlers are detached before Release, so no event from the released observer reaches
      // this instance. The null check makes repeated calls do nothing.
      if (_dialectSymbolDataObserver != null) {
        _dialectSymbolDataObserver.StateChanged -= onDialectSymbolDataObserverStateChanged;
        _dialectSymbolDataObserver.LastChanged -= onDialectSymbolDataObserverLastChanged;
        _dialectSymbolDataObserver.Release();
        _dialectSymbolDataObserver = null;
      }
    }

    private void onDialectSymbolDataObserverStateChanged(object sender, DataEventArgs<ObserverState> e) {
      processCompletedRequest();
    }

    private void onDialectSymbolDataObserverLastChanged(object sender, DataEventArgs<IEnumerable<DialectSymbolData>> e) {
      // Reads the observer's current snapshot rather than the event payload.
      processDialectSymbolData(_dialectSymbolDataObserver.GetLast());
    }

    private readonly ICdpAdapter _cdpAdapter;

    private readonly IOptionMetadataManager _optionMetadataManager;

    /// <summary>
    /// Non-null only between a subscription and its release by releaseDialectSymbolDataObserver.
    /// </summary>
    private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<IEnumerable<DialectSymbolData>> _dialectSymbolDataObserver;

    /// <summary>
    /// Mapper used to transfer subscription data to DialectSymbolData objects.
    /// </summary>
    private static readonly IDataMapper<DialectSymbolData> _dialectSymbolDataMapper = new DialectSymbolDataMapper();

    /// <summary>
    /// One-shot callback for the current Invoke; null once it has run.
    /// </summary>
    private Action<IEnumerable<SymbolSpecification>> _dialectSymbolDataSubscriptionAction;

  }

}
