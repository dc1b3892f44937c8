/*
 * Caches trading entities for one spread expression and builds the text descriptions used to name
 * them. Outrights are created lazily in per-commodity arrays that share indexes with the tradable
 * contract lists, and spreads are cached by SpreadIdentity under a lock. GetSpread asks
 * CreateDescription for its names and resolves its legs through GetOutright. Injected providers
 * supply trading permissions, which are refreshed on provider events and on symbol resolution, and
 * position-tracking and open/close settings, which are combined across legs. Dispose detaches the
 * handlers and disposes every entity created so far.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescription;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using TradingPermissions = QUAREVIA.Market.Model.SpreadMatrixContract.TradingPermissions;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    /// <summary>
    /// Provides access to information about spread matrix, spreads and outrights. Creates and stores outright and spread instances.
    /// </summary>
    internal sealed class SpreadMatrixModel : ISpreadMatrixModel, IDisposable, IReceiver<ITradingEnablementsProvider>,
        IReceiver<IContractRootSettingsProvider>
    {
        /// <summary>
        /// Operator name for net change. It is compared case-insensitively in GetOutright and
        /// PostProcessDescription, and it also prefixes the net-change symbol, as in "NC(symbol)".
        /// </summary>
        private const string NC = "NC";
        /// <summary>
        /// Operator name that PostProcessDescription expands to "Yield for:" in long descriptions.
        /// </summary>
        private const string YIELD = "YIELD";

        /// <summary>
        /// Guards _spreads in GetSpread and in both permission-update paths. Monitor locks are
        /// reentrant, so a nested call on the same thread is not blocked.
        /// </summary>
        private readonly object _accesingToSpreadsSync = new object();
        /// <summary>
        /// Tradable contracts grouped by commodity. A contract's position in its list is also the
        /// index of its outright in _outrights.
        /// </summary>
        private readonly IDictionary<string, IList<ContractResolutionInfo>> _tradableContracts = new Dictionary<string, IList<ContractResolutionInfo>>();
        private readonly IInjector _injector;
        private readonly ISpreadExpressionInfo _spreadExpressionInfo;
        private readonly ITradeRouting _tradeRouting;
        /// <summary>
        /// True when descriptions come from strategy naming for a single commodity, not from the
        /// expression templates.
        /// </summary>
        private readonly bool _isStrategyModel;
        /// <summary>
        /// Outrights for each commodity, held in fixed arrays the same length as the commodity's
        /// tradable list. A slot stays null until GetOutright first asks for that contract.
        /// </summary>
        private readonly IDictionary<string, IList<ITradingEntity>> _outrights = new Dictionary<string, IList<ITradingEntity>>();
        /// <summary>
        /// Spread cache keyed by identity. Each identity gets at most one entity, so reads and
        /// writes must hold _accesingToSpreadsSync.
        /// </summary>
        private readonly IDictionary<SpreadIdentity, ITradingEntity> _spreads = new Dictionary<SpreadIdentity, ITradingEntity>();
        /// <summary>
        /// Calendar type used for two-leg strategies. ReversedCalendar also reverses the leg order
        /// in formulas and templates.
        /// </summary>
        private readonly SpreadStrategyType _calendarStrategyType;
        private readonly ISynchronizeInvoke _syncInvoke;

        /// <summary>
        /// Instrument type given to every spread entity. setLegsAndSpreadType sets it from the leg
        /// instrument types.
        /// </summary>
        private InstrumentTypes _spreadsType;
        private ITradingEnablementsProvider _tradingEnablementsProvider;
        /// <summary>
        /// One permission value shared by the synthetic quote dispatchers of all spreads. It is
        /// recomputed from the expression whenever the provider reports a change.
        /// </summary>
        private TradingPermissions _syntheticTradingPermissions;
        /// <summary>
        /// Prefix stripped from the short spread expression for ShortCalendarSpreadDescription.
        /// </summary>
        private const string SPREAD_PREFIX = "SPREAD";
        // store original commodities names.
        private readonly IDictionary<string, ILegInfo> _legInfos = new Dictionary<string, ILegInfo>();
        /// <summary>
        /// Makes Dispose run its work only once, even when that work throws.
        /// </summary>
        private bool _isDisposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadMatrixModel"/> class.
        /// </summary>
        /// <param name="spreadExpressionInfo">The spread expression.</param>
        /// <param name="injector"></param>
        /// <param name="synchInvoke"></param>
        /// <param name="tradableContracts"></param>
        public SpreadMatrixModel(ISpreadExpressionInfo spreadExpressionInfo, IInjector injector, ISynchronizeInvoke synchInvoke, IDictionary<string, IList<ContractResolutionInfo>> tradableContracts, bool isStrategyModel, SpreadStrategyType calendarStrategyType)
        {
            // Each dependency is checked before any state is built, because the remaining steps
            // use all of them.
            QUAREVIAUtils.VerifyArgumentNotNull(spreadExpressionInfo, "spreadExpressionInfo");
            QUAREVIAUtils.VerifyArgumentNotNull(injector, "injector");
            QUAREVIAUtils.VerifyArgumentNotNull(synchInvoke, "synchInvoke");
            QUAREVIAUtils.VerifyArgumentNotNull(tradableContracts, "tradableContracts");

            // Only the three calendar variants are accepted as the configured two-leg strategy
            // type.
            verifyCalendarStrategyType(calendarStrategyType);

            // Start with the weakest tracking mode. The root-settings injection may raise it
            // later.
            PositionTrackingType = PositionTrackingType.PositionLess;

            // Strategy naming works inside one commodity's contract chain, so a strategy model
            // needs exactly one commodity group.
            if (isStrategyModel && tradableContracts.Count != 1)
                ErrorHandlingUtils.HandleError("Unexpected behavior: We cannot generate strategies for expressions with more than 1 commodity.");

            _calendarStrategyType = calendarStrategyType;
            _spreadExpressionInfo = spreadExpressionInfo;
            _injector = injector;
            _syncInvoke = synchInvoke;
            _isStrategyModel = isStrategyModel;
            _tradableContracts = tradableContracts;

            _tradeRouting = new TradeRouting(injector);

            // The outright slot arrays must exist before any GetOutright call, because GetOutright
            // indexes into them directly.
            initializeOutrights();

            // Fills _legInfos and _spreadsType, which GetOutright, the descriptions and the
            // root-settings injection all read.
            setLegsAndSpreadType();

            // Registration comes last. If the injector hands over providers during registration,
            // the handlers already find _legInfos and _outrights filled.
            injector.RegisterReceiver<ITradingEnablementsProvider>(this);
            injector.RegisterReceiver<IContractRootSettingsProvider>(this);
        }

        #region IReceiver<ITradingEnablementsProvider> Members

        /// <summary>
        /// Replaces the permissions provider. The old subscription is removed first so that an
        /// earlier provider no longer raises updates here. Existing entities are then refreshed,
        /// and only after that is the new change event attached.
        /// </summary>
        void IReceiver<ITradingEnablementsProvider>.InjectObject(ITradingEnablementsProvider enablementsProvider)
        {
            ErrorHandlingUtils.Assert(enablementsProvider != null, this,
                "TradeRouting is null. Unexpected situation.");
            if (enablementsProvider == null)
                return;

            unsubscribeFromTradingPermissionsUpdates();
            _tradingEnablementsProvider = enablementsProvider;
            updateTradingPermissions();
            _tradingEnablementsProvider.TradingPermissionsChanged += tradeRouting_TradingPermissionsChanged;
        }

        #endregion

        #region IReceiver<IContractRootSettingsProvider> Members

        /// <summary>
        /// Combines settings from every commodity leg, keeping the strongest value. For tracking,
        /// Position beats Detailed, and Detailed beats PositionLess. For example, legs reporting
        /// PositionLess, Detailed, Position end as Position; a later Detailed after Position does
        /// not lower it. For open/close, Open beats Close, and Close replaces only None.
        /// </summary>
        void IReceiver<IContractRootSettingsProvider>.InjectObject(IContractRootSettingsProvider contractRootSettingsProvider)
        {
            // Reset first so that a repeated injection recomputes the result instead of adding to
            // the previous one.
            this.PositionTrackingType = PositionTrackingType.PositionLess;
            OpenCloseType = OpenCloseType.None;

            foreach (var legInfo in _legInfos.Values)
            {
                var rootSymbol = legInfo.RootSymbol;
                var type = contractRootSettingsProvider.GetPositionTrackingType(rootSymbol);
                if ((type == PositionTrackingType.Detailed && PositionTrackingType == PositionTrackingType.PositionLess)
                    || type == PositionTrackingType.Position)
                {
                    PositionTrackingType = type;
                }

                var openCloseType = contractRootSettingsProvider.GetOpenCloseType(rootSymbol);
                if ((openCloseType == OpenCloseType.Close && OpenCloseType == OpenCloseType.None)
                    || openCloseType == OpenCloseType.Open)
                {
                    OpenCloseType = openCloseType;
                }
            }
        }

        #endregion

        #region ISpreadMatrixModel Members

        /// <summary>
        /// The ratio is used only for non-strategy models; a strategy model always returns the
        /// proposed expression. Each ratio value is formatted in invariant culture without
        /// scientific notation and placed into the two-slot template. For example, {1, 0.5} inserts
        /// "1" and "0.5". A ratio of any length other than two yields an empty string through
        /// ReplaceExpression.
        /// </summary>
        string ISpreadMatrixModel.ConstructSpreadExpression(double[] ratio)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(ratio, "ratio");
            if (_isStrategyModel)
                return _spreadExpressionInfo.ProposedExpression;
            var itemsToInsert = Array.ConvertAll(ratio, DoubleUtility.FormatNonScientificInvariantCulture);
            return ReplaceExpression(_spreadExpressionInfo.SpreadExpressionTradeRatioTemplate, itemsToInsert);
        }

        ISpreadExpressionInfo ISpreadMatrixModel.SpreadExpressionInfo
        {
            get { return _spreadExpressionInfo; }
        }

        /// <summary>
        /// A new array is built on every read, so callers cannot change the expression's commodity
        /// list through it.
        /// </summary>
        public string[] CommoditySymbols
        {
            get { return _spreadExpressionInfo.UniqueCommodities.ToArray(); }
        }

        /// <summary>
        /// Returns the short display of the first leg stored for this commodity, or an empty string
        /// when the commodity is not among the legs.
        /// </summary>
        public string GetCommodityDisplay(string commodity)
        {
            ILegInfo legInfo;
            if (!_legInfos.TryGetValue(commodity, out legInfo))
            {
                return string.Empty;
            }
            return legInfo.CommodityDisplayShort;
        }

        TradingPermissions ISpreadMatrixModel.SyntheticTradingPermissions
        {
            get { return _syntheticTradingPermissions; }
        }

        /// <summary>
        /// Builds a new dictionary with new lists on each read. Callers can change the result
        /// without touching _tradableContracts, but the contract objects themselves are shared.
        /// </summary>
        public IDictionary<string, IList<IContractInfo>> Contracts
        {
            get
            {
                var contracts = new Dictionary<string, IList<IContractInfo>>();
                foreach (var tradableForCommodity in _tradableContracts)
                {
                    var commodityChainProperties = new List<IContractInfo>();
                    foreach (var chainProperties in tradableForCommodity.Value)
                    {
                        commodityChainProperties.Add(chainProperties);
                    }
                    contracts.Add(tradableForCommodity.Key, commodityChainProperties);
                }
                return contracts;
            }
        }

        PositionTrackingType ISpreadMatrixModel.PositionTrackingType
        {
            get
            {
                return PositionTrackingType;
            }
        }

        OpenCloseType ISpreadMatrixModel.OpenCloseType
        {
            get
            {
                return OpenCloseType;
            }
        }

        public PositionTrackingType PositionTrackingType { get; private set; }

        public OpenCloseType OpenCloseType { get; private set; }

        public event EventHandler TradingPermissionsChanged;

        /// <summary>
        /// True when any spread or any created outright has data pending. Null outright slots,
        /// meaning contracts never requested, are skipped.
        /// </summary>
        public bool IsDataInRequest
        {
            get
            {
                return _spreads.Values.Concat(_outrights.Values.SelectMany(entity => entity)).Where(entity => entity != null).Any(entity => entity.IsDataInRequest);
            }
        }

        /// <summary>
        /// Raised whenever any cached spread or outright raises its own change event. It passes no
        /// detail about which entity changed.
        /// </summary>
        public event EventHandler<EventArgs> IsDataInRequestChanged;

        /// <summary>
        /// Creates spread or outright description.
        /// </summary>
        /// <param name="description">The result description.</param>
        /// <param name="descriptionType">The type of spread or outright description.</param>
        /// <param name="spreadLegs">The outrights forming the spread.</param>
        /// <returns></returns>
        public bool CreateDescription(out string description, InstrumentDescriptionType descriptionType, params IContractInfo[] spreadLegs)
        {
            // Only DotNetSpreadExpression and ShortCalendarSpreadDescription describe the whole
            // expression. Those two need a non-null, empty leg array; a null array makes both
            // return false. Every other type is passed on to the strategy or custom builders with
            // the given legs.
            description = null;

            if (descriptionType == InstrumentDescriptionType.DotNetSpreadExpression)
            {
                // Only Q formula expressions have this description. A non-formula expression
                // returns false for this type whatever legs are passed.
                if (_spreadExpressionInfo.IsQFormula)
                {
                    if (spreadLegs != null && spreadLegs.Length == 0)
                    {
                        description = QFormulaUtils.GetExtendedTooltip(_spreadExpressionInfo);
                        return true;
                    }
                }
                return false;
            }

            if (descriptionType == InstrumentDescriptionType.ShortCalendarSpreadDescription)
            {
                if (_isStrategyModel)
                    return false;

                // The expression is described in three ways, tried in order. A plain expression
                // uses its short form with the leading "SPREAD" removed, so "SPREADxyz" gives
                // "xyz". A Q formula uses its formula text when that is available and non-empty.
                // Otherwise the proposed expression is used.
                if (spreadLegs != null && spreadLegs.Length == 0)
                {
                    if (!_spreadExpressionInfo.IsQFormula)
                    {
                        var shortSpreadExpression = _spreadExpressionInfo.ShortSpreadExpression;
                        description = shortSpreadExpression.StartsWith(SPREAD_PREFIX)
                                          ? shortSpreadExpression.Substring(SPREAD_PREFIX.Length)
                                          : shortSpreadExpression;
                    }
                    else if (_spreadExpressionInfo.IsQFormulaFormulaAvailable && !string.IsNullOrEmpty(_spreadExpressionInfo.QFormulaFormula))
                    {
                        description = _spreadExpressionInfo.QFormulaFormula;
                    }
                    else
                    {
                        description = _spreadExpressionInfo.ProposedExpression;
                    }

                    return true;
                }
                return false;
            }

            if (_isStrategyModel)
            {
                // Strategy descriptions can only be built within a single commodity's contract
                // chain.
                if (_tradableContracts.Keys.Count != 1)
                    return false;

                return createStrategyDescription(out description, descriptionType, spreadLegs);
            }
            else
            {
                return createCustomSpreadDescription(out description, descriptionType, spreadLegs);
            }
        }

        /// <summary>
        /// Gets the outright.
        /// </summary>
        /// <param name="contract">The represented contract information.</param>
        /// <returns>The <see cref="ITradingEntity"/> represeting the outright.</returns>
        public ITradingEntity GetOutright(IContractInfo contract)
        {
            // Finds the contract's slot in its commodity list and creates the outright on first
            // request. Contracts that are null or not tradable return null. The same contract
            // always returns the same cached entity until Dispose.
            ITradingEntity result = null;
            ContractResolutionInfo resolutionInfo;
            if (findContractResolutionInfo(contract, out resolutionInfo))
            {
                var commodity = resolutionInfo.Commodity;
                // IndexOf finds the first entry that Equals the resolved info. That entry is the
                // one findContractResolutionInfo returned, so the index matches the outright slot.
                int index = _tradableContracts[commodity].IndexOf(resolutionInfo);
                result = _outrights[commodity][index];

                if (result == null)
                {
                    var legInfo = _legInfos[commodity];
                    // Only the net-change operator keeps the raw row contract as the symbol. Every
                    // other operator, including none, passes through the leg's study string
                    // formatting.
                    var chainSymbol = resolutionInfo.RowContract;
                    var operatorName = legInfo.OperatorName;
                    var isNetChange = string.Compare(operatorName, NC, StringComparison.InvariantCultureIgnoreCase) == 0;
                    if (string.IsNullOrEmpty(operatorName)
                        || !isNetChange)
                    {
                        chainSymbol = legInfo.GetStudyString(chainSymbol);
                    }

                    // The net-change symbol is always built, even when the leg's operator is not
                    // net change. isNetChange tells the entity which symbol applies.
                    string netChangeSymbol = string.Format("{0}({1})", NC, chainSymbol);
                    result = new TradingEntity(_injector, _syncInvoke, TradingEntityType.Outright, legInfo.InstrumentType,
                                                chainSymbol, string.Empty, string.Empty, netChangeSymbol, isNetChange, PositionTrackingType);
                    // Lets IsDataInRequestChanged follow this outright. disposeSpreadsAndOutrights
                    // detaches it again.
                    result.IsDataInRequestChanged += onTradingEntityIsDataInRequestChanged;

                    _outrights[commodity][index] = result;

                    Log.Info("[SpreadMatrixModel] New outright is created: symbol {0}, net change symbol {1}.", chainSymbol, netChangeSymbol);
                    // Reads the root symbol from the concrete QuoteDispatcher type. The cast
                    // throws if a different dispatcher type is returned.
                    var nativeQuote = result.NativeQuoteDispatcher;
                    var rootSymbol = ((QuoteDispatcher)nativeQuote).RootSymbol;
                    // Without a root symbol, permissions cannot be looked up yet. Trading is
                    // blocked until symbol resolution finishes, and onSymbolResolutionFinished
                    // then recomputes all permissions.
                    if (string.IsNullOrEmpty(rootSymbol))
                    {
                        result.SymbolsResolutionFinished += onSymbolResolutionFinished;
                        nativeQuote.TradingPermissions = TradingPermissions.NoTrading;
                    }
                    else
                    {
                        nativeQuote.TradingPermissions = getTradingPermissions(rootSymbol);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the spread.
        /// </summary>
        /// <param name="spreadIdentity">The contract which represents the spread.</param>
        /// <returns>The <see cref="ITradingEntity"/> represeting the spread.</returns>
        public ITradingEntity GetSpread(SpreadIdentity spreadIdentity)
        {
            // The whole lookup-or-create runs under the lock, so threads cannot create two
            // entities for the same identity.
            QUAREVIAUtils.VerifyArgumentNotNull(spreadIdentity, "spreadIdentity");

            lock (_accesingToSpreadsSync)
            {
                ITradingEntity result;
                if (_spreads.TryGetValue(spreadIdentity, out result))
                    return result;

                string syntheticSpreadDescription;
                // A spread needs at least the synthetic formula. If that fails, an error is
                // reported and null is returned without caching anything. A missing native name or
                // mixed name only becomes an empty string.
                if (!CreateDescription(out syntheticSpreadDescription, InstrumentDescriptionType.SpreadExpression, spreadIdentity.Legs))
                {
                    ErrorHandlingUtils.HandleError(this, "Failed creating description for {0}", spreadIdentity);
                    return null;
                }
                string spreadDescription;
                if (!CreateDescription(out spreadDescription, InstrumentDescriptionType.NativeSpread, spreadIdentity.Legs))
                {
                    spreadDescription = string.Empty;
                }
                string mixedDescription = null;
                if (_isStrategyModel && !CreateDescription(out mixedDescription, InstrumentDescriptionType.MixedDescription, spreadIdentity.Legs))
                {
                    mixedDescription = string.Empty;
                }

                // Resolving the legs creates any outrights that do not exist yet. Duplicate and
                // unresolved legs are left out of the list.
                var spreadLegs = getSpreadLegs(spreadIdentity);

                var spread = new TradingEntity(_injector, _syncInvoke, TradingEntityType.Spread, _spreadsType,
                                                spreadDescription, syntheticSpreadDescription, mixedDescription, null, false, PositionTrackingType, spreadLegs);
                ITradingEntity anotherInstanceOfSpread;
                // If anything called while building re-enters GetSpread on this thread, the
                // reentrant lock lets it through and it may cache its own entity first. The
                // dictionary is therefore checked again, and the entity built here is disposed in
                // favour of the one already stored.
                if (_spreads.TryGetValue(spreadIdentity, out anotherInstanceOfSpread))
                {
                    Log.Warn("$[SpreadMatrixModel] GetSpread() reentrancy. Using existing spread  for '{0}'.", spreadIdentity);
                    ((IDisposable)spread).Dispose();
                    return anotherInstanceOfSpread;
                }
                spread.IsDataInRequestChanged += onTradingEntityIsDataInRequestChanged;
                _spreads.Add(spreadIdentity, spread);

                Log.Info("[SpreadMatrixModel] New spread is created for '{0}': native name '{1}', synthetic formula '{2}', mixed name '{3}'.",
                              spreadIdentity, spreadDescription, syntheticSpreadDescription, mixedDescription);

                ((ITradingEntity)spread).SyntheticQuoteDispatcher.TradingPermissions = _syntheticTradingPermissions;
                var nativeSpreadQuote = ((ITradingEntity)spread).NativeQuoteDispatcher;
                // The native spread's permission is looked up by its own symbol. The synthetic
                // side reuses the shared value for the whole expression.
                nativeSpreadQuote.TradingPermissions = _tradingEnablementsProvider.GetTradingPermissions(nativeSpreadQuote.Symbol);

                return spread;
            }
        }

        /// <summary>
        /// Gets the trade routing.
        /// </summary>
        /// <returns>The <see cref="ITradeRouting"/> instance to perform trading.</returns>
        public ITradeRouting GetTradeRouting()
        {
            return _tradeRouting;
        }

        /// <summary>
        /// Unknown commodities count as zero contracts rather than throwing.
        /// </summary>
        int ISpreadMatrixModel.GetContractsCount(string commodity)
        {
            IList<ContractResolutionInfo> contractResolutionInfos;
            return _tradableContracts.TryGetValue(commodity, out contractResolutionInfos) ? contractResolutionInfos.Count : 0;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Cleanup exceptions are swallowed and the object is still marked disposed, so a failed
        /// cleanup is never retried.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                try
                {
                    unsubscribeFromTradingPermissionsUpdates();
                    disposeSpreadsAndOutrights();
                }
                catch (Exception)
                {
                }
                _isDisposed = true;
            }
        }

        #endregion

        /// <summary>
        /// Fills a two-placeholder template. A null array or any count other than two gives an
        /// empty string, not a format error. Items are formatted by string.Format, so
        /// culture-sensitive values should already be strings.
        /// </summary>
        public static string ReplaceExpression<T>(string expressionTemplate, T[] itemsToInsert)
        {
            if (itemsToInsert == null || itemsToInsert.Length != 2)
            {
                return string.Empty;
            }
            var result = string.Format(expressionTemplate, itemsToInsert[0], itemsToInsert[1]);
            return result;
        }

        /// <summary>
        /// With no operator, the description is returned unchanged. Short form wraps it, so "NC"
        /// and "X" give "NC(X)". Long form expands the known operators case-insensitively, so "nc"
        /// and "X" give "Net change for: X". Any other operator is written as given, followed by a
        /// space.
        /// </summary>
        public static string PostProcessDescription(string description, string operatorName, bool isShortDescription)
        {
            if (string.IsNullOrEmpty(operatorName))
            {
                return description;
            }
            if (isShortDescription)
            {
                var shortResult = string.Format("{0}({1})", operatorName, description);
                return shortResult;
            }
            string longName = operatorName;

            switch (operatorName.ToUpper(CultureInfo.InvariantCulture))
            {
                case NC:
                    longName = "Net change for:";
                    break;
                case YIELD:
                    longName = "Yield for:";
                    break;
            }

            var result = string.Format("{0} {1}", longName, description);
            return result;
        }

        /// <summary>
        /// Net change takes priority when both flags are set. With neither flag set, the operator
        /// is empty and the description is returned unchanged.
        /// </summary>
        public static string PostProcessDescription(string description, bool isYield, bool isNetChange, bool isShortDescription)
        {
            var operatorName = string.Empty;
            if (isNetChange)
            {
                operatorName = NC;
            }
            else if (isYield)
            {
                operatorName = YIELD;
            }
            return PostProcessDescription(description, operatorName, isShortDescription);
        }

        /// <summary>
        /// Only entities that implement IDisposable are unhooked and disposed, and null outright
        /// slots fail that test. The dictionaries are not cleared, so the disposed entities stay
        /// cached.
        /// </summary>
        private void disposeSpreadsAndOutrights()
        {
            foreach (var spreadTradingEntity in _spreads.Values)
            {
                var spreadTradingEntityAsDisposable = spreadTradingEntity as IDisposable;
                if (spreadTradingEntityAsDisposable != null)
                {
                    spreadTradingEntity.IsDataInRequestChanged -= onTradingEntityIsDataInRequestChanged;
                    spreadTradingEntityAsDisposable.Dispose();
                }
            }
            foreach (var outrightsForCommodity in _outrights.Values)
            {
                foreach (var tradingEntity in outrightsForCommodity)
                {
                    var tradingEntityAsDisposable = tradingEntity as IDisposable;
                    if (tradingEntityAsDisposable != null)
                    {
                        tradingEntity.IsDataInRequestChanged -= onTradingEntityIsDataInRequestChanged;
                        tradingEntity.SymbolsResolutionFinished -= onSymbolResolutionFinished;
                        tradingEntityAsDisposable.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the first occurrence of each outright in leg order, comparing by reference. Legs
        /// [A, B, A] give [A, B]. Legs that resolve to no outright are dropped.
        /// </summary>
        private ITradingEntity[] getSpreadLegs(SpreadIdentity identity)
        {
            var resultList = new List<ITradingEntity>();

            foreach (var leg in identity.Legs)
            {
                var outright = GetOutright(leg);

                foreach (var entity in resultList)
                {
                    // Skip an outright that is already in the list so that a shared leg appears
                    // only once.
                    if (entity == outright) // remove duplicates
                    {
                        outright = null;
                        break;
                    }
                }

                if (outright != null)
                {
                    resultList.Add(outright);
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Each commodity gets an array of nulls the length of its contract list. This keeps the
        /// indexes that GetOutright relies on.
        /// </summary>
        private void initializeOutrights()
        {
            foreach (var tradableGroup in _tradableContracts.Keys)
            {
                _outrights[tradableGroup] = new TradingEntity[_tradableContracts[tradableGroup].Count];
            }
        }

        /// <summary>
        /// Does nothing before a provider has been injected. Otherwise it detaches only the change
        /// handler that InjectObject added.
        /// </summary>
        private void unsubscribeFromTradingPermissionsUpdates()
        {
            if (_tradingEnablementsProvider != null)
            {
                _tradingEnablementsProvider.TradingPermissionsChanged -= tradeRouting_TradingPermissionsChanged;
            }
        }

        /// <summary>
        /// Looks only in the contract's own commodity list. A null contract or a commodity with no
        /// tradable list gives false.
        /// </summary>
        private bool findContractResolutionInfo(IContractInfo info, out ContractResolutionInfo resolutionInfo)
        {
            resolutionInfo = null;
            if (info == null)
            {
                return false;
            }
            IList<ContractResolutionInfo> tradingPropertiesComapatedList;
            if (!_tradableContracts.TryGetValue(info.Commodity, out tradingPropertiesComapatedList))
            {
                return false;
            }

            return findContractResolutionInfo(tradingPropertiesComapatedList, info, out resolutionInfo);
        }

        /// <summary>
        /// Linear search using the resolution info's Equals against the contract. The first match
        /// wins, and null entries are skipped.
        /// </summary>
        private static bool findContractResolutionInfo(IEnumerable<ContractResolutionInfo> contractResolutionInfos, IContractInfo info, out ContractResolutionInfo resolutionInfo)
        {
            resolutionInfo = null;
            if (info == null)
            {
                return false;
            }
            foreach (var chainProperties in contractResolutionInfos)
            {
                if (chainProperties != null && chainProperties.Equals(info))
                {
                    resolutionInfo = chainProperties;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All-or-nothing lookup that keeps the legs' given order and allows legs from several
        /// commodities. Any unresolved leg fails the whole call, leaving a partly filled list in
        /// result.
        /// </summary>
        private bool findContractResolutionInfos(IContractInfo[] contracts, out List<ContractResolutionInfo> result)
        {
            result = null;
            if (contracts == null || contracts.Length == 0)
            {
                return false;
            }
            result = new List<ContractResolutionInfo>(contracts.Length);
            foreach (var contract in contracts)
            {
                ContractResolutionInfo contractResolutionInfo;
                if (!findContractResolutionInfo(contract, out contractResolutionInfo))
                {
                    return false;
                }
                if (contractResolutionInfo == null)
                {
                    return false;
                }
                result.Add(contractResolutionInfo);
            }
            return true;
        }

        /// <summary>
        /// An empty contract means the change may touch anything, so everything is recomputed. The
        /// model's event is raised in both cases.
        /// </summary>
        private void tradeRouting_TradingPermissionsChanged(string contract)
        {
            if (string.IsNullOrEmpty(contract))
            {
                updateTradingPermissions();
            }
            else
            {
                updateContractTradingPermissions(contract);    
            }
            EventsHelper.SafeInvoke(TradingPermissionsChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Outrights take their permission from their own root symbol. Every spread takes the
        /// shared synthetic value plus the permission for its native symbol. Only the spread part
        /// holds the lock, because only _spreads is shared with GetSpread.
        /// </summary>
        private void updateTradingPermissions()
        {
            if (_tradingEnablementsProvider == null)
            {
                return;
            }
            foreach (var outrightsForCommodity in _outrights)
            {
                foreach (var entity in outrightsForCommodity.Value)
                {
                    if (entity != null)
                    {
                        // The cast to QuoteDispatcher is needed to read RootSymbol, which the
                        // dispatcher interface does not provide here.
                        entity.NativeQuoteDispatcher.TradingPermissions =
                            getTradingPermissions(((QuoteDispatcher)entity.NativeQuoteDispatcher).RootSymbol);
                    }
                }
            }

            _syntheticTradingPermissions = _tradingEnablementsProvider.GetTradingPermissions(_spreadExpressionInfo.QuareviaSpreadExpression);
            lock (_accesingToSpreadsSync)
            {
                foreach (var spread in _spreads.Values)
                {
                    spread.SyntheticQuoteDispatcher.TradingPermissions = _syntheticTradingPermissions;
                    var dispatcher = spread.NativeQuoteDispatcher;
                    dispatcher.TradingPermissions = _tradingEnablementsProvider.GetTradingPermissions(dispatcher.Symbol);
                }
            }
        }

        /// <summary>
        /// An empty root symbol, for an outright whose symbol is unresolved, blocks trading instead
        /// of querying the provider.
        /// </summary>
        private TradingPermissions getTradingPermissions(string rootSymbol)
        {
            if (!string.IsNullOrEmpty(rootSymbol))
            {
                return _tradingEnablementsProvider.GetTradingPermissions(rootSymbol);
            }
            return TradingPermissions.NoTrading;
        }

        /// <summary>
        /// Ignores events that arrive before the native symbol is resolved. Once one outright
        /// resolves, permissions for all entities are recomputed, not only for the sender.
        /// </summary>
        private void onSymbolResolutionFinished(object sender, EventArgs e)
        {
            var tradingEntity = sender as ITradingEntity;
            if (tradingEntity == null || !tradingEntity.NativeQuoteDispatcher.IsSymbolResolved)
                return;

            updateTradingPermissions();

            EventsHelper.SafeInvoke(TradingPermissionsChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// The handler is copied nowhere before the call. Subscribers are notified directly with
        /// this model as sender.
        /// </summary>
        private void onTradingEntityIsDataInRequestChanged(object sender, EventArgs e)
        {
            if (IsDataInRequestChanged != null)
                IsDataInRequestChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Updates only the entities tied to one changed contract. Text containing "SPREAD(" is
        /// treated as the synthetic expression: the shared permission is recomputed and applied to
        /// every spread, then outrights are searched as well. Otherwise the first spread whose
        /// native symbol occurs inside the contract text is updated and the method returns without
        /// checking outrights.
        /// </summary>
        private void updateContractTradingPermissions(string contract)
        {
            if (_tradingEnablementsProvider == null)
            {
                return;
            }

            var isItSyntheticSpreadContract = contract.Contains("SPREAD(");

            if(isItSyntheticSpreadContract)
            {
                _syntheticTradingPermissions = _tradingEnablementsProvider.GetTradingPermissions(
                    _spreadExpressionInfo.QuareviaSpreadExpression);
            }

            lock (_accesingToSpreadsSync)
            {
                foreach (var spread in _spreads.Values)
                {
                    if (spread == null)
                        continue;

                    if(isItSyntheticSpreadContract)
                    {
                        var syntheticQuoteDispatcher = spread.SyntheticQuoteDispatcher;
                        if (syntheticQuoteDispatcher != null)
                        {
                            syntheticQuoteDispatcher.TradingPermissions = _syntheticTradingPermissions;
                        }
                    }
                    else
                    {
                        var dispatcher = spread.NativeQuoteDispatcher;
                        // Matching is by substring containment, not equality. A native symbol
                        // found anywhere inside the contract text counts as a match.
                        if (dispatcher != null && contract.Contains(dispatcher.Symbol))
                        {
                            dispatcher.TradingPermissions = _tradingEnablementsProvider.GetTradingPermissions(dispatcher.Symbol);
                            return;
                        }
                    }
                }
            }

            foreach (var outrightsForCommodity in _outrights)
            {
                foreach (var tradingEntity in outrightsForCommodity.Value)
                {
                    if (tradingEntity == null)
                        continue;

                    var dispatcher = tradingEntity.NativeQuoteDispatcher;
                    // Outrights match only on an exact, case-sensitive symbol comparison. The
                    // first match is updated and the search stops.
                    if (dispatcher == null || string.Compare(dispatcher.Symbol, contract)!= 0)
                    {
                        continue;
                    }

                    var rootSymbol = ((QuoteDispatcher) dispatcher).RootSymbol;
                    dispatcher.TradingPermissions = getTradingPermissions(rootSymbol);

                    return;
                }
            }
        }

        /// <summary>
        /// Builds the strategy naming for legs from one commodity. Contracts are sorted by number
        /// and must be evenly spaced, and two to four legs map to calendar, butterfly or condor.
        /// For example, contract numbers 3, 5, 7 give step 2 and Butterfly, while 2, 3, 5 fail. The
        /// naming data is based on the lowest-numbered contract.
        /// </summary>
        private IStrategiesNamingConvention createSNC(IContractInfo[] legs)
        {
            List<ContractResolutionInfo> contractsList;
            if (!checkForIntraCommoditySpread(legs, out contractsList))
            {
                return null;
            }

            ushort strategyNumber;
            if (!calculateStrategyNumber(contractsList, out strategyNumber))
            {
                return null;
            }

            var strategyType = getStrategyType(legs.Length);
            if (strategyType == null)
            {
                return null;
            }

            var sncData = SNCData.Create(contractsList[0].ContractData, strategyType.Value, strategyNumber);
            if (sncData == null)
            {
                return null;
            }

            return new StrategiesNamingConvention(sncData);
        }

        /// <summary>
        /// Builds a spread formula, first from one commodity with the contracts sorted by number.
        /// If that fails, it uses the legs in their given order, which may span commodities.
        /// Weights come from the leg count. For a reversed calendar every weight is negated and the
        /// nodes are stored back to front; two legs c0, c1 with weights 1, -1 become nodes [c1:+1,
        /// c0:-1].
        /// </summary>
        private ISpreadFormulaConvention createSFC(IContractInfo[] legs)
        {
            if (legs == null || legs.Length == 0)
            {
                return null;
            }

            List<ContractResolutionInfo> contractsList;
            if (!checkForIntraCommoditySpread(legs, out contractsList))
            {
                // The intra-commodity check always leaves a list behind, so clearing it is safe
                // before the cross-commodity lookup replaces it.
                contractsList.Clear();
                if (!findContractResolutionInfos(legs, out contractsList)) // Try to Create calendar spread.
                {
                    return null;
                }
            }

            int[] tradeRatioArray;
            if (!getTradeRatioArray(legs.Length, out tradeRatioArray))
            {
                return null;
            }

            var sfcDataNodes = new SFCNodeData[legs.Length];
            for (var i = 0; i < legs.Length; i++)
            {
                var contractData = contractsList[i].ContractData;

                var isReversedStrategyType = isReversedSpreadStrategyType(_calendarStrategyType);

                var tradeRatioRef = isReversedStrategyType ? -tradeRatioArray[i] : tradeRatioArray[i];

                var sfcNodeData = SFCNodeData.Create(contractData, tradeRatioRef);
                if (sfcNodeData == null)
                {
                    return null;
                }
                
                if (isReversedStrategyType)
                {
                    sfcDataNodes[legs.Length - 1 - i] = sfcNodeData;
                }
                else
                {
                    sfcDataNodes[i] = sfcNodeData;
                }
            }
            return new SpreadFormulaConvention(sfcDataNodes);
        }

        /// <summary>
        /// Fixed weights by leg count: 1 leg is outright, 2 is 1/-1, 3 is the butterfly 1/-2/1, and
        /// 4 is 1/-1/-1/1. Five or more legs are not supported.
        /// </summary>
        private static bool getTradeRatioArray(int legsCount, out int[] tradeRatioArray)
        {
            tradeRatioArray = null;
            switch (legsCount)
            {
                case 1:
                    tradeRatioArray = new[] { 1 };
                    return true;
                case 2:
                    tradeRatioArray = new[] { 1, -1 };
                    return true;
                case 3:
                    tradeRatioArray = new[] { 1, -2, 1 };
                    return true;
                case 4:
                    tradeRatioArray = new[] { 1, -1, -1, 1 };
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Two legs use the configured calendar type. Any count other than two to four gives null,
        /// which stops native naming.
        /// </summary>
        private SpreadStrategyType? getStrategyType(int legsCount)
        {
            switch (legsCount)
            {
                case 2:
                    return _calendarStrategyType;
                case 3:
                    return SpreadStrategyType.Butterfly;
                case 4:
                    return SpreadStrategyType.Condor;
            }
            return default(SpreadStrategyType?);
        }

        /// <summary>
        /// Every leg is looked up in the first leg's commodity list, so a leg from another
        /// commodity normally fails the check. On success the list is sorted by ascending contract
        /// number, whatever order the legs came in. The out list is never null, even on failure.
        /// </summary>
        private bool checkForIntraCommoditySpread(IContractInfo[] legs, out List<ContractResolutionInfo> contractsList)
        {
            contractsList = new List<ContractResolutionInfo>();
            if (legs == null || legs.Length == 0)
            {
                return false;
            }
            if (!_tradableContracts.ContainsKey(legs[0].Commodity))
            {
                return false;
            }
            var contractsListForLeg = _tradableContracts[legs[0].Commodity];
            for (var i = 0; i < legs.Length; i++)
            {
                ContractResolutionInfo contractResolutionInfo;
                if (!findContractResolutionInfo(contractsListForLeg, legs[i], out contractResolutionInfo))
                {
                    return false;
                }
                contractsList.Add(contractResolutionInfo);
            }

            // Let's sort contract properties array. Contract number should be increasing order.
            Comparison<ContractResolutionInfo> comparisonMethod = ((first, second) => 
                                                                    first.ContractNumber.CompareTo(second.ContractNumber));
            contractsList.Sort(comparisonMethod);
            return true;
        }

        /// <summary>
        /// The contract numbers must rise by the same positive step, and that step becomes the
        /// strategy number. For example, 4, 6, 8 gives 2. A repeated or decreasing number fails. A
        /// single contract or none succeeds with 0.
        /// </summary>
        private static bool calculateStrategyNumber(IEnumerable<ContractResolutionInfo> contractsList, out ushort strategyNumber)
        {
            strategyNumber = 0;
            var contractNumberPrevious = int.MinValue;
            foreach (var contractResolutionInfo in contractsList)
            {
                if(contractNumberPrevious != int.MinValue)
                {
                    var contractNumberDifference = contractResolutionInfo.ContractNumber - contractNumberPrevious;
                    if (contractNumberDifference <= 0)
                    {
                        return false;
                    }
                    if (strategyNumber == 0)
                    {
                        strategyNumber = (ushort) contractNumberDifference;
                    }
                    else 
                    if (contractNumberDifference != strategyNumber)
                    {
                        return false;
                    }
                }
                contractNumberPrevious = contractResolutionInfo.ContractNumber;
            }
            return true;
        }

        /// <summary>
        /// Keeps the first leg info seen for each commodity. The spread type is
        /// LocalSpreadFromMarket when both special leg types occur, and DataBcMeSpread when only
        /// that type occurs. In every other case, including legs that are only
        /// EurodollarMyleSpread, it is SyntheticSpread.
        /// </summary>
        private void setLegsAndSpreadType()
        {
            _legInfos.Clear();
            bool isDataBcMeLocalExist = false;
            bool isEurodollarMyleExist = false;
            foreach (var legInfo in _spreadExpressionInfo.ExpressionLegs)
            {
                var instrType = legInfo.InstrumentType;
                if (!_legInfos.ContainsKey(legInfo.Commodity))
                {
                    _legInfos.Add(legInfo.Commodity, legInfo);
                }
                if (instrType == InstrumentTypes.DataBcMeSpread)
                {
                    isDataBcMeLocalExist = true;
                }
                else if (instrType == InstrumentTypes.EurodollarMyleSpread)
                {
                    isEurodollarMyleExist = true;
                }
            }

            if (isEurodollarMyleExist && isDataBcMeLocalExist)
            {
                _spreadsType = InstrumentTypes.LocalSpreadFromMarket;
            }
            else if (isDataBcMeLocalExist)
            {
                _spreadsType = InstrumentTypes.DataBcMeSpread;
            }
            else
            {
                _spreadsType = InstrumentTypes.SyntheticSpread;
            }
        }

        /// <summary>
        /// Maps each description type to a naming source. Native and common-notation names come
        /// from strategy naming, with the study formatting of the first leg applied for
        /// NativeSpread. Formulas come from the spread formula, with the study formatting applied
        /// only for SpreadExpression. NativeOrSpreadFormula tries the native name first and falls
        /// back to the formula. Any other type is reported through Verify and returns false.
        /// </summary>
        private bool createStrategyDescription(out string description, InstrumentDescriptionType descriptionType, params IContractInfo[] spreadLegs)
        {
            description = null;
            switch (descriptionType)
            {
                case InstrumentDescriptionType.ShortCommonNotation:
                case InstrumentDescriptionType.NativeSpread:
                    if (!isNativeSpreadSupported(spreadLegs))
                        return false;

                    var sncData = createSNC(spreadLegs);
                    if (sncData != null)
                    {
                        description = sncData.GetNode(descriptionType == InstrumentDescriptionType.NativeSpread
                                                          ? SNCNode.SncWithDollarsAndCoins
                                                          : SNCNode.FullSncWithDollarsAndCoins);
                        if (descriptionType == InstrumentDescriptionType.NativeSpread)
                        {
                            var originalContract = spreadLegs[0];
                            var originalLegInfo = _legInfos[originalContract.Commodity];
                            description = originalLegInfo.GetStudyString(description);
                        }
                        return true;
                    }
                    break;
                case InstrumentDescriptionType.NativeOrSpreadFormula:
                    return createStrategyDescription(out description, InstrumentDescriptionType.ShortCommonNotation, spreadLegs)
                        || createStrategyDescription(out description, InstrumentDescriptionType.ShortSpreadFormula, spreadLegs);
                case InstrumentDescriptionType.ShortSpreadFormula:
                case InstrumentDescriptionType.SpreadExpression:
                    var sfcData = createSFC(spreadLegs);
                    if (sfcData != null)
                    {
                        Func<string, string> customFormatterStudyStr = descriptionType == InstrumentDescriptionType.SpreadExpression
                                                                        ? new Func<string, string>(_legInfos[spreadLegs[0].Commodity].GetStudyString)
                                                                        : null;
                        description = sfcData.GetFormula(descriptionType == InstrumentDescriptionType.SpreadExpression
                                                            ? SpreadFormulaType.ExtendedNotation
                                                            : SpreadFormulaType.ShortCommonNotation, customFormatterStudyStr);
                        return true;
                    }
                    break;
                case InstrumentDescriptionType.MixedDescription:
                    return createMixedStrategyDescription(out description, spreadLegs);
                default:
                    QUAREVIAUtils.Verify(false, "Not expected description type: {0}.", descriptionType);
                    break;
            }
            return false;
        }

        /// <summary>
        /// Any leg of the Entry contract type rules out a native spread name. An empty sequence
        /// passes.
        /// </summary>
        private static bool isNativeSpreadSupported(IEnumerable<IContractInfo> contractInfos)
        {
            foreach (var info in contractInfos)
            {
                if (info.ContractType == ContractTypes.Entry)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Combines two native pair names into one spread of spreads. With three legs the pairs
        /// share the middle leg, giving 0-1 and 1-2. With four legs they are 0-1 and 2-3. The
        /// result looks like "SPREAD(p1-p2,,,1:1)". Both pair names must be non-empty, and any
        /// other leg count returns false with an empty description.
        /// </summary>
        private bool createMixedStrategyDescription(out string description, IContractInfo[] spreadLegs)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(spreadLegs, "spreadLegs");
            description = string.Empty;
            if (spreadLegs.Length != 3 && spreadLegs.Length !=4)
            {
                return false;
            }
            IContractInfo[] pair1;
            IContractInfo[] pair2;
            if (spreadLegs.Length == 3)
            {
                pair1 = new[]{spreadLegs[0], spreadLegs[1]};
                pair2 = new[]{spreadLegs[1], spreadLegs[2]};
            }
            else
            {
                pair1 = new[] { spreadLegs[0], spreadLegs[1] };
                pair2 = new[] { spreadLegs[2], spreadLegs[3] };
            }
            string pair1Description;
            string pair2Description;
            // The non-short-circuit | is needed here. Both calls must run so that pair1Description and
            // pair2Description are both definitely assigned before the string checks that follow. With
            // ||, pair2Description would not be assigned when the first call succeeds, and the code would
            // not compile.
            if (!(createStrategyDescription(out pair1Description, InstrumentDescriptionType.NativeSpread, pair1)
                | createStrategyDescription(out pair2Description, InstrumentDescriptionType.NativeSpread, pair2))
                || string.IsNullOrEmpty(pair1Description) || string.IsNullOrEmpty(pair2Description))
            {
                return false;
            }
            description = string.Format("SPREAD({0}-{1},,,1:1)", pair1Description, pair2Description);
            return true;
        }

        /// <summary>
        /// For custom expressions, native names still come from strategy naming.
        /// NativeOrSpreadFormula skips the native attempt and goes straight to the short formula.
        /// SpreadExpression puts the legs' row contracts into the two-slot expression template, in
        /// reversed order for a reversed calendar. Other types are reported through Verify and
        /// return false.
        /// </summary>
        private bool createCustomSpreadDescription(out string description, InstrumentDescriptionType descriptionType, params IContractInfo[] spreadLegs)
        {
            description = string.Empty;
            switch (descriptionType)
            {
                case InstrumentDescriptionType.ShortCommonNotation:
                case InstrumentDescriptionType.NativeSpread: 
                    return createStrategyDescription(out description, descriptionType, spreadLegs);
                case InstrumentDescriptionType.NativeOrSpreadFormula:
                    return createStrategyDescription(out description, InstrumentDescriptionType.ShortSpreadFormula, spreadLegs);
                case InstrumentDescriptionType.ShortSpreadFormula:
                    ISpreadFormulaConvention sfcData = createSFC(spreadLegs);
                    if (sfcData != null)
                    {
                        description = sfcData.GetFormula(SpreadFormulaType.ShortCommonNotation, applyOperatorFunction: null);
                        return true;
                    }
                    break;
                case InstrumentDescriptionType.SpreadExpression:
                    // For a reversed calendar, legs A and B fill the template as B then A. The
                    // method returns true even when ReplaceExpression produced an empty string
                    // because the leg count was not two.
                    string[] spreadLegsCommodity = new string[spreadLegs.Length];
                    for(var i = 0; i < spreadLegs.Length; i++)
                    {
                        if (isReversedSpreadStrategyType(_calendarStrategyType))
                        {
                            spreadLegsCommodity[i] = spreadLegs[spreadLegs.Length - i - 1].RowContract;
                        }
                        else
                        {
                            spreadLegsCommodity[i] = spreadLegs[i].RowContract;
                        }                       
                    }
                    description = ReplaceExpression(_spreadExpressionInfo.SpreadExpressionTemplate, spreadLegsCommodity);
                    return true;
                default:
                    QUAREVIAUtils.Verify(false, "Not expected description type: {0}.", descriptionType);
                    break;
            }
            return false;
        }

        /// <summary>
        /// Only ReversedCalendar flips the leg order and the signs of the weights in the formula
        /// and template builders.
        /// </summary>
        private static bool isReversedSpreadStrategyType(SpreadStrategyType strategyType)
        {
            return strategyType == SpreadStrategyType.ReversedCalendar;
        }

        /// <summary>
        /// Calendar, CalendarSameCurrency and ReversedCalendar are the only accepted types. Any
        /// other value is reported through Verify.
        /// </summary>
        private static void verifyCalendarStrategyType(SpreadStrategyType strategyType)
        {
            if (strategyType != SpreadStrategyType.Calendar && strategyType != SpreadStrategyType.CalendarSameCurrency && strategyType != SpreadStrategyType.ReversedCalendar)
            {
                QUAREVIAUtils.Verify(false, "Not expected strategy type '{0}' for calendar spreads.", strategyType);
            }
        }
    }
}
