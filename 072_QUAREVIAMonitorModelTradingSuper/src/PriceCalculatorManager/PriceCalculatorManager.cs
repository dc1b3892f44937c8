/*
 * Keeps one ask-side and one bid-side custom-price calculator per enabled, resolved symbol, and
 * lets price editors set, reset, step and classify custom prices through them. It also sizes each
 * symbol's DOM volume subscription so that a custom price stays within the rows being received.
 * Calculators are created with this manager passed in. Subscribe hands out a shared resubscribable
 * observer per symbol from a keyed cache. Every custom price change goes through
 * raiseCustomPriceChanged, which re-checks the subscribed depth before raising CustomPriceChanged.
 * Changes to trading enablement or trading columns tear down and rebuild the calculators for the
 * supervisor's symbols.
 */
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.VolumeProvider;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceComparatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using VolumeData = QUAREVIA.Framework.Service.CdpClientContract.Dom.VolumeData;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager {
    /// <summary>
    /// Agregates calculators with custom price and provides this to price cell editors and formatters.
    /// </summary>
    internal sealed class PriceCalculatorManager : IPriceCalculatorManager, IMonitorVolumeProvider {
        /// <summary>
        /// Granularity of the DOM depth requested when a custom price is set:
        /// getDomDepthWithCustomPrice rounds the needed depth up to the next multiple of this step
        /// strictly above it, so 10 becomes 12 and 8 also becomes 12.
        /// </summary>
        private const int DOM_DEPTH_CHANGE_STEP = 4;
        /// <summary>
        /// With a custom price present, updateDomDataObservers shrinks the subscription only once
        /// the stored depth exceeds the needed depth by at least this many rows; without a custom
        /// price, any excess triggers a shrink.
        /// </summary>
        private const int MAX_DOM_DEPTH_DELTA = 12;
        /// <summary>
        /// Extra rows added on top of the needed depth when shrinking with a custom price, so that
        /// a small price move right after the shrink does not force another resubscribe.
        /// </summary>
        private const int ADDITIONAL_DOM_DEPTH_FOR_DECREASE = 8;
        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
        private readonly IDomDepthManager _domDepthManager;
        private readonly IMarketDataProvider _marketDataProvider;
        private readonly ITickSizeProvider _tickSizeProvider;
        private readonly IVolumeProvider _volumeProvider;
        private readonly IPriceDisplayHintProvider _priceDisplayHintProvider;
        private readonly IPriceCalculatorFactory _priceCalculatorFactory;
        private readonly ISymbolSupervisor _symbolSupervisor;
        /// <summary>
        /// Calculators keyed by symbol, with one map per price side. Entries exist only for symbols
        /// added while trading was on and the symbol was enabled and resolved. AddSymbol and
        /// RemoveSymbol fill and empty both maps together.
        /// </summary>
        private readonly Dictionary<SymbolId, ContractCustomPriceCalculator> _contractPriceCalculatorsMapForBid;
        private readonly Dictionary<SymbolId, ContractCustomPriceCalculator> _contractPriceCalculatorsMapForAsk;
        /// <summary>
        /// Contains dom depth which has been used to create observers.
        /// </summary>
        private readonly Dictionary<SymbolId, int> _symbolIdToDomDepthMap;
        /// <summary>
        /// Shared DOM volume observer per symbol, built on first request by
        /// createResubscribableDomDataObserver and handed back through releaseObserver.
        /// updateDomDataObservers swaps the subscription underneath the same cached object, so
        /// existing holders keep their reference.
        /// </summary>
        private readonly ObserverKeyedCache<SymbolId, ResubscribableObserver<ISeries<VolumeData>>> _resubscribableDomDataObserverCache;
        private readonly IPriceFormatter _priceFormatter;
        private readonly IPriceComparatorManager _priceComparatorManager;
        private readonly IDomCompressionModeManager _domCompressionModeManager;

        #region Public methods and events
        /// <summary>
        /// Creates an instance of PriceCalculatorManager.
        /// </summary>
        public PriceCalculatorManager(
            ITradingEnablementsHolder tradingEnablementsHolder,
            IDomDepthManager domDepthManager,
            IMarketDataProvider marketDataProvider,
            ITickSizeProvider tickSizeProvider,
            IPriceDisplayHintProvider priceDisplayHintProvider,
            IVolumeProvider volumeProvider,
            IPriceCalculatorFactory priceCalculatorFactory,
            ISymbolSupervisor symbolSupervisor,
            IPriceFormatter priceFormatter,
            IPriceComparatorManager priceComparatorManager,
            IDomCompressionModeManager domCompressionModeManager) {
            _tradingEnablementsHolder = QUAREVIAUtils.EnsureArgumentNotNull(tradingEnablementsHolder, "tradingEnablementsHolder");
            _domDepthManager = QUAREVIA.Monitor.Model.Data.ExceptionUtils.EnsureArgumentNotNull(domDepthManager, "domDepthManager");
            _marketDataProvider = QUAREVIAUtils.EnsureArgumentNotNull(marketDataProvider, "marketDataProvider");
            _tickSizeProvider = QUAREVIAUtils.EnsureArgumentNotNull(tickSizeProvider, "tickSizeProvider");
            _priceDisplayHintProvider = QUAREVIAUtils.EnsureArgumentNotNull(priceDisplayHintProvider, "priceDisplayHintProvider");
            _volumeProvider = QUAREVIAUtils.EnsureArgumentNotNull(volumeProvider, "volumeProvider");
            _priceCalculatorFactory = QUAREVIAUtils.EnsureArgumentNotNull(priceCalculatorFactory, "priceCalculatorFactory");
            _symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
            _priceFormatter = QUAREVIAUtils.EnsureArgumentNotNull(priceFormatter, "priceFormatter");
            _priceComparatorManager = QUAREVIAUtils.EnsureArgumentNotNull(priceComparatorManager, "priceComparatorManager");
            _domCompressionModeManager = QUAREVIAUtils.EnsureArgumentNotNull(domCompressionModeManager, "domCompressionModeManager");

            _contractPriceCalculatorsMapForBid = new Dictionary<SymbolId, ContractCustomPriceCalculator>();
            _contractPriceCalculatorsMapForAsk = new Dictionary<SymbolId, ContractCustomPriceCalculator>();
            _symbolIdToDomDepthMap = new Dictionary<SymbolId, int>();
            _resubscribableDomDataObserverCache = new ObserverKeyedCache<SymbolId, ResubscribableObserver<ISeries<VolumeData>>>
                (
                    symbolId => createResubscribableDomDataObserver(symbolId)
                );
        }

        /// <summary>
        /// Is raised when custom price for specific calculator is changed.
        /// </summary>
        public event DataEventHandler<TypedPair<SymbolId, PriceType>> CustomPriceChanged;

        /// <summary>
        /// Updates subscription when the trading enablement changed.
        /// </summary>
        public void OnTradingEnablementChanged() {
            updateSubscription();
        }

        /// <summary>
        /// Updates subscription when the has columns with trading editor changed.
        /// </summary>
        public void OnHasTradingColumnsChanged() {
            updateSubscription();
        }

        /// <summary>
        /// Connects to custom price changed event of calculator for SymbolId.
        /// </summary>
        public void AddSymbol(SymbolId symbolId) {
            // Symbols are skipped while trading or trading columns are off, or when the symbol
            // itself is disabled; updateSubscription calls back in for every supervised symbol
            // once trading turns on.
            if (!isTradingEnabled || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId)) {
                return;
            }

            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");
            SymbolSpecification specification = _symbolSupervisor.GetSymbolSpecification(symbolId);
            ExceptionUtils.VerifyNotNull(specification, "Symbol specification is null.");

            // An unresolved symbol gets no calculators, so lookups for it return null and the
            // Verify checks in SetCustomPrice and the similar methods fail for that symbol.
            if (specification.ResolveState != ResolveState.Resolved) {
                Log.Debug("[PriceCalculatorManager.AddSymbol] Calculator not created because of symbol is not resolved.");
                // Calculators will be created in ReplaceSymbol().
                return;
            }

            // A leftover calculator on either side leads to both sides being released and
            // recreated; going through RemoveSymbol also drops the symbol's stored DOM depth.
            if (_contractPriceCalculatorsMapForAsk.ContainsKey(symbolId) || _contractPriceCalculatorsMapForBid.ContainsKey(symbolId)) {
                Log.Error("[PriceCalculatorManager.AddSymbol] Added symbol for which calculator or scale data observer already exists.");
                // Recreate calculator.
                RemoveSymbol(symbolId);
            }

            // Both sides share the compression mode and price comparator read once here. The
            // manager also passes itself in, so each calculator holds a reference back to it.
            var compressionMode = _domCompressionModeManager.GetDomCompressionMode(symbolId);
            var priceComparator = _priceComparatorManager.GetPriceComparator(symbolId);
            ContractCustomPriceCalculator contractPriceCalculatorAsk = ContractCustomPriceCalculator.Create(
                _marketDataProvider,
                _tickSizeProvider,
                _priceDisplayHintProvider,
                this,
                _priceCalculatorFactory,
                symbolId,
                specification,
                priceComparator,
                PriceType.Ask,
                compressionMode);
            _contractPriceCalculatorsMapForAsk.Add(symbolId, contractPriceCalculatorAsk);
            ContractCustomPriceCalculator contractPriceCalculatorBid = ContractCustomPriceCalculator.Create(
                _marketDataProvider,
                _tickSizeProvider,
                _priceDisplayHintProvider,
                this,
                _priceCalculatorFactory,
                symbolId,
                specification,
                priceComparator,
                PriceType.Bid,
                compressionMode);
            _contractPriceCalculatorsMapForBid.Add(symbolId, contractPriceCalculatorBid);
        }

        /// <summary>
        /// Releases all calculators.
        /// </summary>
        public void RemoveSymbol(SymbolId symbolId) {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            // Each side's calculator is released before it is dropped from its map. Missing
            // entries are ignored, so removing an unknown or already removed symbol does nothing.
            unsubscribeCalculator(_contractPriceCalculatorsMapForBid, symbolId);
            unsubscribeCalculator(_contractPriceCalculatorsMapForAsk, symbolId);
            // Without a depth entry, updateDomDataObservers returns early for this symbol until
            // createResubscribableDomDataObserver stores a depth again.
            _symbolIdToDomDepthMap.Remove(symbolId);
        }

        /// <summary>
        /// Resubscribes source bid and ask data observers with new symbol.
        /// </summary>
        public void ReplaceSymbol(SymbolId symbolId) {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            // The observer update must run before RemoveSymbol. RemoveSymbol clears the stored
            // depth, after which updateDomDataObservers would return early, and it also drops the
            // calculators that getCustomPriceDistance reads. Passing true forces an immediate
            // resubscribe to the new launch symbol even when the depth is unchanged.
            updateDomDataObservers(symbolId, true);
            RemoveSymbol(symbolId);
            AddSymbol(symbolId);
        }

        /// <summary>
        /// Creates new data observer with new DOM depth if current one is not enough.
        /// </summary>
        public void ProcessDomDepthChange(SymbolId symbolId) {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            updateDomDataObservers(symbolId, false);
        }

        /// <summary>
        /// Changes DOM compression mode for calcuator.
        /// </summary>
        public void ProcessDomCompressionModeChange(SymbolId symbolId) {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            // Only existing calculators are updated; a symbol without calculators is ignored
            // rather than reported. Each side reads the mode from the compression mode manager
            // separately.
            if (_contractPriceCalculatorsMapForAsk.ContainsKey(symbolId)) {
                _contractPriceCalculatorsMapForAsk[symbolId].SetDomCompressionMode(_domCompressionModeManager.GetDomCompressionMode(symbolId));
            }
            if (_contractPriceCalculatorsMapForBid.ContainsKey(symbolId)) {
                _contractPriceCalculatorsMapForBid[symbolId].SetDomCompressionMode(_domCompressionModeManager.GetDomCompressionMode(symbolId));
            }
        }
        #endregion

        #region IPriceCalculatorManager implementation
        /// <summary>
        /// Returns price calculator or null calculator if calculator not found.
        /// </summary>
        /// <param name="symbolId">SymbolId for got price calculator</param>
        public IContractCustomPriceCalculator GetContractPriceCalculator(SymbolId symbolId, PriceType priceType) {
            // A null id is logged and yields null rather than failing verification, which is the
            // same result as an unknown symbol or an unknown price type.
            if (symbolId == null) {
                Log.Error("[PriceCalculatorManager.GetSymbolPriceCalculator] Symbol id is null.");
                return null;
            }
            
            return tryGetPriceCalculator(symbolId, priceType);
        }

        /// <summary>
        /// Sets custom price for symbol.
        /// </summary>
        public bool SetCustomPrice(SymbolId symbolId, PriceType priceType, string price) {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            ContractCustomPriceCalculator calculator = tryGetPriceCalculator(symbolId, priceType);
            ExceptionUtils.VerifyNotNull(
                calculator,
                "Failed to get calculator for symbol id '{0}' and priceType '{1}'.",
                symbolId,
                priceType);

            // The formatter turns the plain text into a number. When it yields null, the
            // calculator is left unchanged, no event is raised, and false tells the caller the
            // text was rejected.
            double? decimalPrice = _priceFormatter.GetPriceAsDecimalFromPlain(symbolId, price);
            if (decimalPrice == null) {
                return false;
            }

            // Setting the price may move it beyond the subscribed DOM depth;
            // raiseCustomPriceChanged re-checks the depth before listeners are notified.
            calculator.SetCustomPrice(decimalPrice.Value);
            raiseCustomPriceChanged(symbolId, priceType);

            return true;
        }

        /// <summary>
        /// Returns calculated price at distance or null if calculator has not price at bid to price relation.
        /// </summary>
        public CustomPriceData GetPriceAtDistanceFromCurrent(SymbolId symbolId, PriceType priceType, double? currentDecimalPrice, int priceDeltaInDistanceSteps) {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            ContractCustomPriceCalculator calculator = tryGetPriceCalculator(symbolId, priceType);
            ExceptionUtils.VerifyNotNull(
                calculator,
                "Failed to get calculator for symbol id '{0}' and priceType '{1}'.",
                symbolId,
                priceType);

            // A missing current price yields null, but only after the calculator check, so an
            // unknown symbol still fails verification here.
            if (currentDecimalPrice == null) {
                return null;
            }
            PriceKey marketPrice = PriceKey.GetMarketPrice(currentDecimalPrice.Value);
            int? currentDistance = calculator.GetDistance(marketPrice);
            if (currentDistance == null) {
                return null;
            }

            // Steps are given in the Ask direction, and the sign is flipped for Bid. Example: a
            // current distance of 3 and 2 steps gives distance 5 on Ask and 1 on Bid.
            priceDeltaInDistanceSteps = priceType == PriceType.Ask ? priceDeltaInDistanceSteps : -priceDeltaInDistanceSteps;

            int newDistance = currentDistance.Value + priceDeltaInDistanceSteps;

            // The new distance is mapped back to a market price; a distance the calculator has no
            // price for yields null.
            var newPriceValue = calculator.GetLastMarketPrice(newDistance);
            if (newPriceValue == null) {
                return null;
            }

            // The found price is re-tagged as custom so that CalculateCustomPrice accepts it and
            // classifies it, possibly onto the opposite side.
            PriceKey newPriceKey = PriceKey.GetCustomPrice(newPriceValue.Value);
            return CalculateCustomPrice(symbolId, newPriceKey, priceType);
        }

        /// <summary>
        /// Resets custom price for symbol.
        /// </summary>
        public void ResetCustomPrice(SymbolId symbolId, PriceType priceType) {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            ContractCustomPriceCalculator calculator = tryGetPriceCalculator(symbolId, priceType);
            ExceptionUtils.VerifyNotNull(
                calculator,
                "Failed to get calculator for symbol id '{0}' and priceType '{1}'.",
                symbolId,
                priceType);

            calculator.ResetCustomPrice();
            raiseCustomPriceChanged(symbolId, priceType);
        }

        /// <summary>
        /// Resets all calculators' custom price.
        /// </summary>
        public void ResetAllCustomPrices() {
            // Every calculator on both sides is reset, and each raises its own CustomPriceChanged.
            // Listeners therefore get one event per symbol and side, and the DOM depth is
            // re-checked each time.
            foreach (KeyValuePair<SymbolId, ContractCustomPriceCalculator> pair in _contractPriceCalculatorsMapForAsk) {
                pair.Value.ResetCustomPrice();
                raiseCustomPriceChanged(pair.Key, PriceType.Ask);
            }
            foreach (KeyValuePair<SymbolId, ContractCustomPriceCalculator> pair in _contractPriceCalculatorsMapForBid) {
                pair.Value.ResetCustomPrice();
                raiseCustomPriceChanged(pair.Key, PriceType.Bid);
            }
        }

        /// <summary>
        /// Returns custom price and specification for selected price.
        /// </summary>
        public CustomPriceData CalculateCustomPrice(SymbolId symbolId, PriceKey price, PriceType priceType) {
            // Only custom price keys are classified; a market price key yields null.
            if (!price.IsCustom) {
                return null;
            }

            // Distances are looked up by the market-price form of the same value, on both sides.
            PriceKey marketPrice = PriceKey.GetMarketPrice(price.PriceValue);
            ContractCustomPriceCalculator calculator = tryGetPriceCalculator(symbolId, priceType);
            ExceptionUtils.VerifyNotNull(
                calculator,
                "Failed to get calculator for symbol id '{0}' and priceType '{1}'.",
                symbolId,
                price);

            int? distance = calculator.GetDistance(marketPrice);
            // Price was custom price and it has a corresponding distance.
            string plainPrice = _priceFormatter.GetPriceAsPlainText(symbolId, price.PriceValue);
            // Both text forms of the price are produced once and reused by whichever result is
            // returned.
            string normalizedPrice = _priceFormatter.GetPriceAsNormalized(symbolId, price.PriceValue);
            if (distance != null && distance >= 0) {
                return new CustomPriceData(distance.Value, priceType, plainPrice, normalizedPrice);
            }

            // Example: an ask-side price with distance -2 that sits at distance 1 on the bid side
            // is returned as a Bid price at distance 1. If the bid side has no non-negative
            // distance either, the Ask result with -2 is returned.
            PriceType oppositePriceType = getOppositePriceType(priceType);
            ContractCustomPriceCalculator oppositeCalculator = tryGetPriceCalculator(symbolId, oppositePriceType);
            ExceptionUtils.VerifyNotNull(
                calculator,
                "Failed to get calculator for symbol id '{0}' and priceType '{1}'.",
                symbolId,
                price);

            int? oppositeDistance = oppositeCalculator.GetDistance(marketPrice);
            // Price was custom price but it has not any corresponding distance. Needs to convert to opposite calculator using custom price values.
            if (oppositeDistance != null && oppositeDistance >= 0) { 
                return new CustomPriceData(oppositeDistance.Value, oppositePriceType, plainPrice, normalizedPrice);
            }

            // Price was custom price but it has not any corresponding distance. Adapts price to match the nearest distance value.
            if (distance != null) { 
                return new CustomPriceData(distance.Value, priceType, plainPrice, normalizedPrice);
            }

            return null;
        }

        /// <summary>
        /// Returns true if the calculator has custom price.
        /// </summary>
        public bool HasCustomPrice(SymbolId symbolId, PriceType priceType) {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");
            ContractCustomPriceCalculator calculator = tryGetPriceCalculator(symbolId, priceType);
            ExceptionUtils.VerifyNotNull(
                calculator,
                "Failed to get calculator for symbol id '{0}' and priceType '{1}'.",
                symbolId,
                priceType);

            return calculator.HasCustomPrice;
        }

        /// <summary>
        /// Subscribes to data for symbol. 
        /// </summary>
        public IObserver<ISeries<VolumeData>> Subscribe(SymbolId symbolId) {
            // Returns the cached per-symbol observer, creating it through
            // createResubscribableDomDataObserver on first request; for a resolved symbol, that
            // creation is what records the symbol's DOM depth.
            return _resubscribableDomDataObserverCache.GetOrCreateItem(symbolId);
        }

        /// <summary>
        /// Unsubscribes from calculator notifications.
        /// </summary>
        public void Dispose() {
            // Works through the supervisor's current symbol list, removing calculators and stored
            // depths for those symbols; the observer cache is not touched here.
            unsubscribeCalculators();
        }
        #endregion

        #region Property Helpers
        /// <summary>
        /// True if trading is enabled and has columns with trading editor.
        /// </summary>
        private bool isTradingEnabled {
            // Both flags must hold. AddSymbol and updateSubscription use this to decide whether
            // calculators are built at all.
            get { return _tradingEnablementsHolder.IsTradingEnabled && _tradingEnablementsHolder.HasTradingColumns; }
        }
        #endregion

        #region Non-public methods

        private ResubscribableObserver<ISeries<VolumeData>> createResubscribableDomDataObserver(SymbolId symbolId) {
            SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
            ExceptionUtils.VerifyNotNull(symbolSpecification, "Symbol specification is null.");

            // An unresolved symbol gets an observer that only reports NotResponding, and no depth
            // is stored, so updateDomDataObservers leaves this observer untouched.
            if (symbolSpecification.ResolveState != ResolveState.Resolved) {
                Log.Debug("[PriceCalculatorManager.createResubscribableDomDataObserver] Calculator not created because of symbol is not resolved.");
                return ResubscribableObserver<ISeries<VolumeData>>.Create(
                    new ConstantObserver<ISeries<VolumeData>>(new ObserverState(ObserverStatus.NotResponding, string.Empty)),
                    releaseObserver);
            }

            int domDepth = _domDepthManager.GetDomDepth(symbolId);

            // The requested depth is the larger of the configured depth and the farthest custom
            // price distance, rounded up. Example: configured 10 and custom distance 13 give 13,
            // rounded to 16; with no custom price, the configured 10 is used as is.
            int? customPriceDistance = getCustomPriceDistance(symbolId);
            if (customPriceDistance != null) {
                domDepth = getDomDepthWithCustomPrice(System.Math.Max(domDepth, customPriceDistance.Value));
            }

            // This entry marks the symbol as having a live subscription that
            // updateDomDataObservers may resize.
            _symbolIdToDomDepthMap[symbolId] = domDepth; // Stores last used DOM depth.

            return ResubscribableObserver<ISeries<VolumeData>>.Create(
                subscribeDomDataObserver(symbolSpecification.LaunchSymbol, domDepth),
                releaseObserver);
        }

        // Returns null if custom price was not set.
        private int? getCustomPriceDistance(SymbolId symbolId) {
            // Combines both sides: the larger distance when both have a custom price, otherwise
            // whichever side has one. Example: ask 5 and bid 9 give 9; ask 5 and no bid price give
            // 5.
            int? customPriceDistanceAsk = getCustomPriceDistance(symbolId, PriceType.Ask);
            int? customPriceDistanceBid = getCustomPriceDistance(symbolId, PriceType.Bid);
            if (customPriceDistanceAsk != null && customPriceDistanceBid != null) {
                return System.Math.Max(customPriceDistanceAsk.Value, customPriceDistanceBid.Value);
            }
            if (customPriceDistanceAsk != null) {
                return customPriceDistanceAsk.Value;
            }
            if (customPriceDistanceBid != null) {
                return customPriceDistanceBid.Value;
            }
            return null;
        }

        private int? getCustomPriceDistance(SymbolId symbolId, PriceType priceType) {
            IContractCustomPriceCalculator calculator = GetContractPriceCalculator(symbolId, priceType);
            if (calculator == null) {
                Log.Error("[PriceCalculatorManager.getCustomPriceDistance] Calculator should not be null.");
                return null;
            }

            // Index 0 reads the calculator's latest price. Only a custom one yields a distance,
            // and that distance comes from GetNotCompressedDistance rather than GetDistance.
            PriceKey? lastPrice = calculator.GetLastPrice(0);
            if (lastPrice == null) {
                // Called before initialization.
                return null;
            }

            // Returns distance only if custom price is set. Otherwise null is returned.
            return lastPrice.Value.IsCustom ? calculator.GetNotCompressedDistance(lastPrice.Value.PriceValue) : null;
        }

        private static int getDomDepthWithCustomPrice(int minimalDomDepth) {
            // Integer division makes this the next multiple of DOM_DEPTH_CHANGE_STEP strictly
            // above the input: 0 gives 4, 7 gives 8, and 8 gives 12. An exact multiple still gains
            // a full step, leaving rows beyond the custom price row.
            return (minimalDomDepth / DOM_DEPTH_CHANGE_STEP + 1) * DOM_DEPTH_CHANGE_STEP;
        }

        /// <summary>
        /// Returns null both for an unknown symbol and for a price type other than Ask or Bid; only
        /// the latter is logged.
        /// </summary>
        private ContractCustomPriceCalculator tryGetPriceCalculator(SymbolId symbolId, PriceType priceType) {
            ContractCustomPriceCalculator symbolPriceCalculator = null;
            switch (priceType) {
                case PriceType.Ask:
                    _contractPriceCalculatorsMapForAsk.TryGetValue(symbolId, out symbolPriceCalculator);
                    break;
                case PriceType.Bid:
                    _contractPriceCalculatorsMapForBid.TryGetValue(symbolId, out symbolPriceCalculator);
                    break;
                default:
                    Log.Error("[PriceCalculatorManager.GetSymbolPriceCalculator] Incorrect price type: {0}.", priceType);
                    break;
            }
            return symbolPriceCalculator;
        }

        /// <summary>
        /// Updates the subscription to data when the trading enablement changed.
        /// </summary>
        private void updateSubscription() {
            // Everything is torn down first, so a change that leaves trading enabled still
            // recreates all calculators and clears the stored depths of supervised symbols.
            unsubscribeCalculators();
            if (isTradingEnabled) {
                subscribeCalculators();
            }
        }

        private void subscribeCalculators() {
            // SymbolSupervisor will add it again.
            foreach (SymbolId symbolId in _symbolSupervisor.GetSymbolIds()) {
                AddSymbol(symbolId);
            }
        }

        private void unsubscribeCalculators() {
            // SymbolSupervisor will call it again.
            foreach (SymbolId symbolId in _symbolSupervisor.GetSymbolIds()) {
                RemoveSymbol(symbolId);
            }
        }

        private static void unsubscribeCalculator(IDictionary<SymbolId, ContractCustomPriceCalculator> calculatorsMap, SymbolId symbolId) {
            ContractCustomPriceCalculator calculator;
            // The calculator is released first and then its entry is removed; nothing happens if
            // the symbol has no entry.
            if (calculatorsMap.TryGetValue(symbolId, out calculator)) {
                calculator.Release();
                calculatorsMap.Remove(symbolId);
            }
        }

        private void raiseCustomPriceChanged(SymbolId symbolId, PriceType priceType) {
            ContractCustomPriceCalculator calculator = tryGetPriceCalculator(symbolId, priceType);
            ExceptionUtils.VerifyNotNull(
                calculator,
                "Failed to get calculator for symbol id '{0}' and priceType '{1}'.",
                symbolId,
                priceType);

            // The depth is re-checked before listeners run, so a custom price moved beyond the
            // subscribed rows already has a wider subscription requested when handlers see the
            // event.
            updateDomDataObservers(symbolId, false);
            TypedPair<SymbolId, PriceType> key = new TypedPair<SymbolId, PriceType>(symbolId, priceType);
            EventsHelper.SafeInvoke(
                CustomPriceChanged,
                this,
                new DataEventArgs<TypedPair<SymbolId, PriceType>>(key));
        }

        /// <summary>
        /// Compares the stored depth with the depth now needed. When the stored depth is too small
        /// or too large, or the symbol changed, a new volume subscription is made and swapped into
        /// the cached observer.
        /// </summary>
        private void updateDomDataObservers(SymbolId symbolId, bool symbolChanged) {
            // Only symbols whose observer was created through createResubscribableDomDataObserver,
            // and not removed since, have an entry.
            if (!_symbolIdToDomDepthMap.ContainsKey(symbolId)) {
                return;
            }
            int domDepth = _domDepthManager.GetDomDepth(symbolId);
            int? customPriceDistance = getCustomPriceDistance(symbolId);
            // The needed depth is the configured depth; with a custom price, it is the larger of
            // that depth and the distance, rounded up by getDomDepthWithCustomPrice.
            int maxDomDepth = domDepth;
            if (customPriceDistance != null) {
                if (customPriceDistance.Value > domDepth) {
                    maxDomDepth = customPriceDistance.Value;
                }
                maxDomDepth = getDomDepthWithCustomPrice(maxDomDepth);
            }
            int currentDomDepth = _symbolIdToDomDepthMap[symbolId];
            
            // Updates data observers if we need more rows or rows are too much left.
            bool needMoreRows = currentDomDepth < maxDomDepth;
            // With a custom price, the subscription may exceed the need by up to 11 rows before
            // shrinking; without one, any excess shrinks it. Example: stored 24, custom distance 2
            // and configured 5 give a need of 8, and 24-8=16 is at least 12, so it shrinks.
            bool tooMuchRows = customPriceDistance != null ? currentDomDepth - maxDomDepth >= MAX_DOM_DEPTH_DELTA : currentDomDepth - maxDomDepth > 0;
            if (!symbolChanged && !needMoreRows && !tooMuchRows) {
                return;
            }

            // fastUpdate means the custom price lies beyond the stored depth. Example: stored 12,
            // configured 10 and custom distance 15 give a need of 16, so rows are missing and the
            // swap happens at once.
            bool fastUpdate = false;
            if (customPriceDistance != null) {
                // Create new observer with less reinitialization.
                if (customPriceDistance.Value > currentDomDepth) {
                    // Doesn't need in resubscribing if current price is out of observer's range.
                    fastUpdate = true;
                }
                if (tooMuchRows) {
                    // In the shrink example above, the new depth becomes 8+8=16 rather than 8.
                    maxDomDepth += ADDITIONAL_DOM_DEPTH_FOR_DECREASE; // To avoid frequent resubscribes.
                }
            }

            // The new depth is recorded before subscribing, so the next comparison already uses it
            // even when the swap is delayed.
            _symbolIdToDomDepthMap[symbolId] = maxDomDepth; // Stores last used DOM depth.

            Log.Debug(
                "[PriceCalculatorManager.updateObservers] Start to update observers DOM depth for symbol Id: {0}. New DOM depth: {1}. Previous DOM depth: {2}. Custom price distance: {3}. Fast update: {4}.",
                symbolId,
                maxDomDepth,
                currentDomDepth,
                customPriceDistance,
                fastUpdate);

            var launchSymbol = _symbolSupervisor.GetSymbolSpecification(symbolId).LaunchSymbol;
            // A fresh volume subscription for the launch symbol is made first and then swapped
            // into the cached observer. The swap is immediate for a symbol change or a custom
            // price beyond the old range, and goes through ResubscribeDelayed otherwise.
            IObserver<ISeries<VolumeData>> domDataObserver = subscribeDomDataObserver(launchSymbol, maxDomDepth);
            ResubscribableObserver<ISeries<VolumeData>> resubscribableDomDataObserver = _resubscribableDomDataObserverCache.GetOrCreateItem(symbolId);
            if (symbolChanged || fastUpdate) {
                resubscribableDomDataObserver.Resubscribe(domDataObserver);
            } else {
                resubscribableDomDataObserver.ResubscribeDelayed(domDataObserver);
            }
            // Release hands the observer back through releaseObserver to the cache's
            // ReleaseReference, pairing with the GetOrCreateItem call above.
            resubscribableDomDataObserver.Release();
        }

        private IObserver<ISeries<VolumeData>> subscribeDomDataObserver(string contract, int domDepth) {
            // Stored depths stay unconverted; only the value passed to the volume provider goes
            // through DomDepthConverter.
            int cdpDomDepth = DomDepthConverter.ConvertToCdpDomDepth(domDepth);
            return _volumeProvider.Subscribe(contract, cdpDomDepth);
        }

        private void releaseObserver(ResubscribableObserver<ISeries<VolumeData>> observer) {
            // Release action given to every observer this cache creates; it returns the observer
            // to the cache through ReleaseReference.
            _resubscribableDomDataObserverCache.ReleaseReference(observer);
        }

        private static PriceType getOppositePriceType(PriceType priceType) {
            switch (priceType) {
                case PriceType.Ask:
                    return PriceType.Bid;
                case PriceType.Bid:
                    return PriceType.Ask;
                default:
                    ExceptionUtils.Verify(false, "Invalid price type: {0}", priceType);
                    return 0;
            }
        }
        #endregion
    }
}
