/*
 * Builds a spread-matrix trading entity from a set of quote dispatchers and trading data
 * dispatchers, then resolves their symbols through an injected expression resolution manager. The
 * constructor checks the arguments against the entity type and creates native and synthetic
 * dispatchers, plus optional mixed and net-change ones; the synthetic dispatcher is fed by each
 * dependency's native dispatcher. Once the resolution manager is injected, one request is placed
 * per non-empty symbol. Each answer feeds its dispatchers; when no requests remain, the entity
 * marks itself resolved, prepares trading if trading mode is on and raises
 * SymbolsResolutionFinished. Trading preparation and completion are keyed by a hash of a
 * per-instance Guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ITradingAccountProvider = QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers.ITradingAccountProvider;
using ResolvedExpressionDataExpressionType = QUAREVIA.Framework.Service.ExpressionResolutionManagerContract.ExpressionDataType;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    internal class TradingEntity : ITradingEntity, ICDataConsumers.IReceiver<IOrdPosTrkAdapter>, ICDataConsumers.IReceiver<IExpressionResolutionManager>,
        ICDataConsumers.IReceiver<ITradingAccountProvider>
    {
        internal TradingEntity(ICDataConsumers.IInjector injector, ISynchronizeInvoke synchInvoke, TradingEntityType entityType, InstrumentTypes instrumentType,
            string nativeSymbol, string syntheticSymbol, string mixedSymbolName, string nativeNetChangeSymbol, bool userEnteredNetChange,
            PositionTrackingType positionTrackingType, params ITradingEntity[] dependencies)
        {
            // The hash of this Guid is the key passed to both PrepareTradingOnSymbol and
            // CompleteTradingOnSymbol, so it pairs each completion with this instance's
            // preparations.
            _instanceId = Guid.NewGuid();

            QUAREVIAUtils.VerifyArgumentNotNull(injector, "injector");
            QUAREVIAUtils.VerifyArgumentNotNull(synchInvoke, "synchInvoke");
            QUAREVIAUtils.VerifyArgumentNotNull(nativeSymbol, "nativeSymbol");
            QUAREVIAUtils.VerifyArgumentNotNull(syntheticSymbol, "syntheticSymbol");
            QUAREVIAUtils.VerifyArgumentNotNull(dependencies, "dependency");

            _userEnteredNetChange = userEnteredNetChange;

            // Entity types other than Outright and Spread pass through without any type-specific
            // check.
            switch (entityType)
            {
                case TradingEntityType.Outright:
                    // An outright must be a future or an option and may not have dependencies.
                    QUAREVIAUtils.Verify(instrumentType == InstrumentTypes.Future || instrumentType == InstrumentTypes.Option,
                        "instrumentType shall not be Mixed for Outright");
                    QUAREVIAUtils.Verify(dependencies.Length == 0, "Outright cannot be dependent.");
                    break;
                case TradingEntityType.Spread:
                    // A spread may not be an option, and every dependency must be non-null.
                    QUAREVIAUtils.Verify(instrumentType != InstrumentTypes.Option, "instrumentType shall not be PIT for Spread.");
                    foreach (var dependencyItem in dependencies)
                    {
                        QUAREVIAUtils.VerifyArgumentNotNull(dependencyItem, "dependency item");
                    }
                    break;
            }

            _instrumentType = instrumentType;
            _type = entityType;

            // The native dispatchers of the dependencies, in argument order, become the inputs of
            // this entity's synthetic quote dispatcher.
            var quoteDispatchers = new List<IQuoteDispatcher>(dependencies.Length);
            foreach (var dependency in dependencies)
            {
                quoteDispatchers.Add(dependency.NativeQuoteDispatcher);
            }

            _nativeQuoteDispatcher = new QuoteDispatcher(instrumentType, nativeSymbol, injector, LegType.Native);
            _syntheticQuoteDispatcher = new QuoteDispatcher(instrumentType, syntheticSymbol, injector,
                quoteDispatchers.ToArray());

            // A mixed dispatcher is created only when a mixed name is given and it differs from
            // the synthetic symbol. For example, mixed "A" with synthetic "A" creates none, and
            // MixedQuoteDispatcher then returns null.
            if (!string.IsNullOrEmpty(mixedSymbolName) && string.Compare(mixedSymbolName, syntheticSymbol) != 0)
            {
                _mixedQuoteDispatcher = new QuoteDispatcher(instrumentType, mixedSymbolName, injector, LegType.Synthetic);
            }

            // Without a native net-change symbol this dispatcher stays null.
            if (!string.IsNullOrEmpty(nativeNetChangeSymbol))
            {
                _netChangeQuoteDispatcher = new QuoteDispatcher(instrumentType, nativeNetChangeSymbol, injector, LegType.Native);
            }
            // Only an outright keeps the requested position tracking; every other type uses
            // PositionLess for both trading data dispatchers.
            PositionTrackingType positionTrackingParam = _type == TradingEntityType.Outright ? positionTrackingType : PositionTrackingType.PositionLess;
            _nativeTradingDataDispatcher = createTradingDataDispatcher(injector, positionTrackingParam, synchInvoke);
            _syntheticTradingDataDispatcher = createTradingDataDispatcher(injector, positionTrackingParam, synchInvoke);

            // The entity registers for three services; each arrives through the matching
            // InjectObject implementation below.
            injector.RegisterReceiver<IOrdPosTrkAdapter>(this);
            injector.RegisterReceiver<IExpressionResolutionManager>(this);
            injector.RegisterReceiver<ITradingAccountProvider>(this);
        }

        void ICDataConsumers.IReceiver<IOrdPosTrkAdapter>.InjectObject(IOrdPosTrkAdapter ordPosTrkAdapter)
        {
            _ordPosTrkAdapter = ordPosTrkAdapter;
        }

        void ICDataConsumers.IReceiver<IExpressionResolutionManager>.InjectObject(IExpressionResolutionManager manager)
        {
            _expressionResolutionManager = manager;
            // The handler is attached before resolve() places any requests, so answers are handled
            // through onExpressionResolved.
            _expressionResolutionManager.ExpressionResolved += onExpressionResolved;

            resolve();
        }

        void ICDataConsumers.IReceiver<ITradingAccountProvider>.InjectObject(ITradingAccountProvider provider)
        {
            _tradingAccountProvider = provider;
        }

        #region ITradingEntity Members
        bool ITradingEntity.IsUserEnteredNetChange { get { return _userEnteredNetChange; } }

        IQuoteDispatcher ITradingEntity.NativeQuoteDispatcher { get { return _nativeQuoteDispatcher; } }
        IQuoteDispatcher ITradingEntity.NetChangeQuoteDispatcher { get { return _netChangeQuoteDispatcher; } }
        IQuoteDispatcher ITradingEntity.SyntheticQuoteDispatcher { get { return _syntheticQuoteDispatcher; } }
        IQuoteDispatcher ITradingEntity.MixedQuoteDispatcher { get { return _mixedQuoteDispatcher; } }

        ITradingDataDispatcher ITradingEntity.NativeTradingDataDispatcher { get { return _nativeTradingDataDispatcher; } }
        ITradingDataDispatcher ITradingEntity.SyntheticTradingDataDispatcher { get { return _syntheticTradingDataDispatcher; } }

        public TradingEntityType Type { get { return _type; } }
        InstrumentTypes ITradingEntity.InstrumentType { get { return _instrumentType; } }

        /// <summary>
        /// The flag must be set first, because prepareTradingOnSymbols returns early without it. If
        /// symbols are not resolved yet, preparation happens later when the last resolution
        /// arrives.
        /// </summary>
        public void SetTradingMode()
        {
            _isTradingModeSet = true;
            prepareTradingOnSymbols();
        }

        public void ResetTradingMode()
        {
            // Completion runs before the flag is cleared, because completeTradingOnSymbols does
            // nothing once the flag is false.
            completeTradingOnSymbols();
            _isTradingModeSet = false;
        }

        public bool IsDataInRequest
        {
            get
            {
                // The result stays true while either trading data dispatcher has data in request,
                // or while any resolution request is still pending.
                return _nativeTradingDataDispatcher.IsDataInRequest || _syntheticTradingDataDispatcher.IsDataInRequest ||
                    !_areAllSymbolsResolved;
            }
        }

        public event EventHandler<EventArgs> IsDataInRequestChanged;

        public event EventHandler MetadataChanged;

        public event EventHandler<EventArgs> SymbolsResolutionFinished;
        #endregion

        public void Dispose()
        {
            // A second Dispose call returns here, so resources are released only once.
            if (_isDisposed)
            {
                return;
            }

            disposeDispatcher(_nativeQuoteDispatcher);
            disposeDispatcher(_syntheticQuoteDispatcher);
            disposeDispatcher(_mixedQuoteDispatcher);
            disposeDispatcher(_netChangeQuoteDispatcher);

            disposeTradingDataDispatcher(_nativeTradingDataDispatcher);
            disposeTradingDataDispatcher(_syntheticTradingDataDispatcher);

            if (_expressionResolutionManager != null)
            {
                // Every still-pending request is released before the handler is detached, so no
                // answer arrives for a cleared map.
                foreach (var requestId in _resolutionRequestsMap.Keys)
                {
                    _expressionResolutionManager.ReleaseRequest(requestId);
                }
                _resolutionRequestsMap.Clear();

                _expressionResolutionManager.ExpressionResolved -= onExpressionResolved;
                _expressionResolutionManager = null;
            }

            // Completion needs the order management adapter, and it runs only if trading mode was
            // set and all symbols had resolved.
            completeTradingOnSymbols();
            _resolvedSymbols.Clear();

            _isDisposed = true;
        }

        private TradingDataDispatcher createTradingDataDispatcher(ICDataConsumers.IInjector injector, PositionTrackingType positionTrackingType,
            ISynchronizeInvoke synchronizeInvoke)
        {
            var tradingDataDispatcher = new TradingDataDispatcher(injector, positionTrackingType, synchronizeInvoke);
            // This subscription forwards dispatcher state changes as this entity's
            // IsDataInRequestChanged. It is removed again in disposeTradingDataDispatcher.
            tradingDataDispatcher.IsDataInRequestChanged += onTradingDataDispatcherIsDataInRequestChanged;
            return tradingDataDispatcher;
        }

        private void onTradingDataDispatcherIsDataInRequestChanged(object sender, EventArgs e)
        {
            IsDataInRequestChanged?.Invoke(this, EventArgs.Empty);
        }

        private void prepareTradingOnSymbols()
        {
            // Preparation requires trading mode, full symbol resolution and an injected account
            // provider. Because this method is called both from SetTradingMode and after the last
            // resolution, whichever of the two happens last triggers it.
            if (!_isTradingModeSet || !_areAllSymbolsResolved || _tradingAccountProvider == null)
            {
                return;
            }

            var tradingAccount = _tradingAccountProvider.GetAccount();
            // When the account is not valid, no symbol is prepared, and nothing retries until
            // SetTradingMode is called again.
            if (!tradingAccount.IsValid())
            {
                return;
            }

            foreach (var fullSymbol in _resolvedSymbols)
            {
                // Each resolved symbol is prepared under the same instance key; a symbol that two
                // requests resolved to appears twice in the list and is prepared twice.
                _ordPosTrkAdapter.OrderManagementProvider.PrepareTradingOnSymbol(fullSymbol, tradingAccount, _instanceId.GetHashCode());
            }
        }

        private void completeTradingOnSymbols()
        {
            if (!_isTradingModeSet || !_areAllSymbolsResolved)
            {
                return;
            }

            // One call with the instance key completes trading for every symbol prepared under it.
            _ordPosTrkAdapter.OrderManagementProvider.CompleteTradingOnSymbol(_instanceId.GetHashCode());
        }

        private void resolve()
        {
            resolve(_nativeQuoteDispatcher, _nativeTradingDataDispatcher);
            resolve(_syntheticQuoteDispatcher, _syntheticTradingDataDispatcher);
            // Mixed and net-change symbols are resolved for quotes only; they have no trading data
            // dispatcher.
            resolve(_mixedQuoteDispatcher, null);
            resolve(_netChangeQuoteDispatcher, null);
        }

        private void resolve(QuoteDispatcher quoteDispatcher, TradingDataDispatcher tradingDataDispatcher)
        {
            // Absent dispatchers and empty symbols place no request, so they never count toward
            // pending resolution.
            if (quoteDispatcher == null || string.IsNullOrEmpty(quoteDispatcher.Symbol))
            {
                return;
            }

            var requestId = _expressionResolutionManager.PlaceRequest(quoteDispatcher.Symbol);
            // The request id maps back to the dispatchers that will receive the result. The Add
            // call throws on an id that is already in the map.
            _resolutionRequestsMap.Add(requestId, Tuple.Create(quoteDispatcher, tradingDataDispatcher));
        }

        private void onExpressionResolved(object sender, ResolvedExpressionArgs e)
        {
            Tuple<QuoteDispatcher, TradingDataDispatcher> resolutionRequestContext;
            // Answers for ids not in the map, including ids already handled or released, are
            // ignored.
            if (!_resolutionRequestsMap.TryGetValue(e.RequestId, out resolutionRequestContext))
            {
                return;
            }

            // An Unknown result still removes its request and counts toward completion, but it
            // adds no symbol and leaves the dispatchers without resolved data.
            if (e.ResolvedExpressionData.ExpressionType != ResolvedExpressionDataExpressionType.Unknown)
            {
                _resolvedSymbols.Add(e.ResolvedExpressionData.InstrumentFullSymbol);

                resolutionRequestContext.Item1.SetResolvedData(e.ResolvedExpressionData);
                if (resolutionRequestContext.Item2 != null)
                {
                    resolutionRequestContext.Item2.SetFullSymbol(e.ResolvedExpressionData.InstrumentFullSymbol);
                }
            }

            _resolutionRequestsMap.Remove(e.RequestId);

            // Completion depends only on the map emptying. For example, with native and synthetic
            // requests pending, the second answer, resolved or not, marks all symbols resolved.
            if (_resolutionRequestsMap.Count == 0)
            {
                _areAllSymbolsResolved = true;
                prepareTradingOnSymbols();
                EventsHelper.InvokeEventHandler(SymbolsResolutionFinished, this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Accepts null, because the mixed and net-change dispatchers are optional.
        /// </summary>
        private static void disposeDispatcher(IDisposable quoteDispatcher)
        {
            if (quoteDispatcher != null)
            {
                quoteDispatcher.Dispose();
            }
        }

        private void disposeTradingDataDispatcher(TradingDataDispatcher dispatcher)
        {
            if (dispatcher != null)
            {
                dispatcher.IsDataInRequestChanged -= onTradingDataDispatcherIsDataInRequestChanged;
                dispatcher.Dispose();
            }
        }

        /// <summary>
        /// These three services are set through InjectObject and stay null until injected.
        /// </summary>
        private IExpressionResolutionManager _expressionResolutionManager;
        private IOrdPosTrkAdapter _ordPosTrkAdapter;
        private ITradingAccountProvider _tradingAccountProvider;
        private bool _isDisposed;

        private readonly QuoteDispatcher _nativeQuoteDispatcher;
        private readonly QuoteDispatcher _syntheticQuoteDispatcher;
        private readonly TradingDataDispatcher _nativeTradingDataDispatcher;
        private readonly TradingDataDispatcher _syntheticTradingDataDispatcher;

        // Optional
        private readonly QuoteDispatcher _mixedQuoteDispatcher;
        private readonly QuoteDispatcher _netChangeQuoteDispatcher;
        private readonly InstrumentTypes _instrumentType;
        private readonly TradingEntityType _type;

        /// <summary>
        /// Pending resolution requests, keyed by request id. The trading data dispatcher in each
        /// entry is null for mixed and net-change requests.
        /// </summary>
        private readonly Dictionary<uint, Tuple<QuoteDispatcher, TradingDataDispatcher>> _resolutionRequestsMap =
            new Dictionary<uint, Tuple<QuoteDispatcher, TradingDataDispatcher>>();

        private readonly bool _userEnteredNetChange;

        private bool _isTradingModeSet;
        /// <summary>
        /// This flag becomes true only when the last pending request is answered, and it is never
        /// reset afterwards.
        /// </summary>
        private bool _areAllSymbolsResolved;

        /// <summary>
        /// Full symbols in the order their resolutions arrived. The list is used for trading
        /// preparation and cleared on Dispose.
        /// </summary>
        private readonly List<string> _resolvedSymbols = new List<string>();
        private readonly Guid _instanceId;
    }
}
