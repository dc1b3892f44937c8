/*
 * Turns a proposed spread expression into a spread matrix model in two asynchronous stages. The
 * expression resolver returns expression data, which is checked against contract types and the
 * resolution mode. The commodity info resolver then returns tradable contracts per commodity, and
 * once every unique commodity has arrived a model is built and passed to the client callback.
 * After each success the request state is copied into rollover fields, and a timer periodically
 * re-resolves those commodities, restarting the whole resolution when a result differs. Failures
 * restore the last successful title and state when one exists, otherwise they clear the title.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescription;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescriptionContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.DataContract.Enumerations;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using SpreadMatrixLib;
using QUAREVIAUtils = QUAREVIA.Framework.Core.Utility.QUAREVIAUtils;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
    /// <summary>
    /// The controller and both resolvers arrive through InjectObject after construction; Resolve
    /// reports an error and does nothing while either resolver is still missing, so injection must
    /// complete before the first Resolve.
    /// </summary>
    internal sealed class SpreadResolver : ISpreadResolver
        , ICDataConsumers.IReceiver<ISpreadMatrixController>
        , ICDataConsumers.IReceiver<ISpreadExpressionResolver>
        , ICDataConsumers.IReceiver<ICommodityInfoResolver>
        , IDisposable
    {
        private enum SpreadResolverPerformance
        {
            ModelChangedEventFiring,
            ResolvingTotal,
            SpreadExpressionResolving,
            ContractsForCommodityResolving
        }

        /// <summary>
        /// Matches the signature of ISpreadResolver.Resolve so the call can be re-posted through
        /// ISynchronizeInvoke.BeginInvoke with its two arguments.
        /// </summary>
        private delegate void SpreadResolverResolveHandler(
            string proposedSpreadExpression,
            EventHandler<ResolveSpreadExpressionEventArgs> resolveResponseCallback);

        /// <summary>
        /// The Windows Forms timer interval is in milliseconds: 6 × 60 × 60 × 1000 = 21,600,000.
        /// </summary>
        private const int ROLLOVER_TIMER_INTERVAL = 21600000; // every 6 hours

        private readonly IInjector _injector;

        /// <summary>
        /// Callback of the current request. cleanBeforeNextResolution sets it to null, and it stays
        /// set after a success, which is what lets a ResolutionMode change restart resolution.
        /// </summary>
        private EventHandler<ResolveSpreadExpressionEventArgs> _resolutionCallback;
        private ICommodityInfoResolver _commodityInfoResolver;

        private ISpreadExpressionResolver _spreadExpressionResolver;
        private ISpreadMatrixController _spreadMatrixController;
        private readonly ISynchronizeInvoke _syncInvoke;
        /// <summary>
        /// Compared with ProposedValue of each expression result, so a result for any other
        /// expression is rejected.
        /// </summary>
        private string _lastProposedExpression = string.Empty;

        private ISpreadExpressionInfo _spreadExpressionData;
        /// <summary>
        /// Keyed by commodity symbol and filled one entry per answer; resolution is complete once
        /// it holds every entry of UniqueCommodities.
        /// </summary>
        private IDictionary<string, CommodityInfo> _commodityInfos;
        private readonly System.Windows.Forms.Timer _commoditiesRolloverTimer = new System.Windows.Forms.Timer();
        private ResolutionMode _resolutionMode;
        /// <summary>
        /// True only after a complete successful resolution. It is cleared when a new expression
        /// resolves or a rollover restarts, and it decides whether restoreTitle brings back the
        /// rollover snapshot or clears the title.
        /// </summary>
        private bool _restoreTitleToLastResolved;

        /// <summary>
        /// Snapshot of the last successful resolution. The assignments copy references, so this is
        /// the same dictionary object as _commodityInfos at that moment, not a copy.
        /// </summary>
        private IDictionary<string, CommodityInfo> _commodityRolloverInfos;
        private ISpreadExpressionInfo _spreadRolloverExpressionData;

        private string _lastProposedRolloverExpression = string.Empty;
        private EventHandler<ResolveSpreadExpressionEventArgs> _resolutionRolloverCallback;

        #region IReceiver implementation

        void ICDataConsumers.IReceiver<ISpreadMatrixController>.InjectObject(ISpreadMatrixController controller)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(controller, "controller");
            ICProvidersUtils.InitializeComReference(ref _spreadMatrixController, controller);
        }

        void ICDataConsumers.IReceiver<ISpreadExpressionResolver>.InjectObject(
            ISpreadExpressionResolver spreadExpressionResolver)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(spreadExpressionResolver, "spreadExpressionResolver");
            _spreadExpressionResolver = spreadExpressionResolver;
        }

        void ICDataConsumers.IReceiver<ICommodityInfoResolver>.InjectObject(
            ICommodityInfoResolver commodityInfoResolver)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(commodityInfoResolver, "commodityInfoResolver");
            _commodityInfoResolver = commodityInfoResolver;
        }

        #endregion

        public SpreadResolver(IInjector injector, ISynchronizeInvoke synchInvoke)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(injector, "injector");
            QUAREVIAUtils.VerifyArgumentNotNull(synchInvoke, "synchInvoke");
            _syncInvoke = synchInvoke;

            _injector = injector;

            // Each registration leads to a later InjectObject call for that interface.
            injector.RegisterReceiver<ISpreadExpressionResolver>(this);
            injector.RegisterReceiver<ICommodityInfoResolver>(this);
            injector.RegisterReceiver<ISpreadMatrixController>(this);

            _commoditiesRolloverTimer.Interval = ROLLOVER_TIMER_INTERVAL;
            // The timer is only configured here; it is enabled after a complete resolution or when
            // restoreTitle restores a complete state.
            _commoditiesRolloverTimer.Tick += commoditiesRolloverTimer_Tick;
        }

        #region ISpreadResolver implementation

        public event EventHandler<SymbolChangedEventArgs> SymbolResolved;

        public ResolutionMode ResolutionMode
        {
            [DebuggerStepThrough]
            get { return _resolutionMode; }
            set
            {
                // Only a real change of mode acts. A re-resolve of the last expression with the
                // same callback follows only when a callback is still held.
                if (_resolutionMode != value)
                {
                    _resolutionMode = value;
                    /* mode settings changing needs to trigger **new** model rebuilding 
                         * since this is the way all other changing of resolved are done */
                    if (_resolutionCallback != null)
                    {
                        Log.Info("[SpreadResolver] Resolution is restarted, due to resolution mode change.");
                        ((ISpreadResolver)this).Resolve(_lastProposedExpression, _resolutionCallback);
                    }
                }
            }
        }

        /// <summary>
        /// Set when Resolve or a rollover restart begins; cleared on success and on every failure
        /// path.
        /// </summary>
        public bool ResolveInProgress { get; private set; }

        void ISpreadResolver.Resolve(
            string proposedSpreadExpression,
            EventHandler<ResolveSpreadExpressionEventArgs> resolveResponseCallback)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(resolveResponseCallback, "resolveResponseCallback");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(proposedSpreadExpression, "proposedSpreadExpression");

            // A call from another thread is posted to the synchronizing thread and returns at
            // once; the posted call runs all checks again.
            if (_syncInvoke.InvokeRequired)
            {
                Log.Warn("[SpreadResolver] Resolve method was accessed from unexpected thread.");
                _syncInvoke.BeginInvoke(new SpreadResolverResolveHandler(((ISpreadResolver)this).Resolve),
                    new object[] {proposedSpreadExpression, resolveResponseCallback});
                return;
            }
            
            if (_spreadExpressionResolver == null || _commodityInfoResolver == null)
            {
                ErrorHandlingUtils.HandleError(this, "[SpreadResolver] Received ISpreadResolver.Resolve but _spreadExpressionResolver is null");
                return;
            }

            // Cancels the previous expression request and, through cleanBeforeNextResolution, the
            // pending commodity requests and the timer. Late answers from an earlier request
            // therefore cannot reach the new callback.
            _spreadExpressionResolver.TryCancelResolution(expressionResolvedCallback);
            cleanBeforeNextResolution();

            // Must come after cleanBeforeNextResolution, which nulls _resolutionCallback.
            _resolutionCallback = resolveResponseCallback;
            _lastProposedExpression = proposedSpreadExpression;
            ResolveInProgress = true;

            /* notify client about symbol changes and start resolving */
            EventsHelper.SafeInvoke(SymbolResolved, this,
                new SymbolChangedEventArgs(proposedSpreadExpression, proposedSpreadExpression, proposedSpreadExpression));

            // The answer arrives in expressionResolvedCallback; the provisional title above uses
            // the raw expression for the long, short and proposed forms.
            _spreadExpressionResolver.ResolveExpression(proposedSpreadExpression, expressionResolvedCallback);
        }

        #endregion

        /// <summary>
        /// Pending requests are cancelled and the timer stopped before its handler is removed and
        /// it is disposed.
        /// </summary>
        public void Dispose()
        {
            _spreadExpressionResolver.TryCancelResolution(expressionResolvedCallback);
            cleanBeforeNextResolution();

            _commoditiesRolloverTimer.Tick -= commoditiesRolloverTimer_Tick;
            _commoditiesRolloverTimer.Dispose();
        }

        #region Private methods

        /// <summary>
        /// Handles the first stage. An answer for another expression, a failed resolution, an
        /// unsupported contract type or a mode conflict each end the request. Only a valid answer
        /// starts the commodity stage.
        /// </summary>
        private void expressionResolvedCallback(object sender, AsyncResolveEventArgs<ISpreadExpressionInfo> args)
        {
            if (_lastProposedExpression != args.ProposedValue)
            {
                ErrorHandlingUtils.HandleError(this,
                    "Received result for unknown value: {0}, but proposed: {1}",
                    args.ProposedValue, _lastProposedExpression);
                ResolveInProgress = false;
                cleanBeforeNextResolution();
                restoreTitle();
                return;
            }

            if (!args.IsResolutionSuccessful)
            {
                ResolveInProgress = false;
                string reason = string.Format("Expression {0} could not be resolved: {1}.",
                    args.ProposedValue, args.ResolutionFailReason);
                onExpressionResolutionFailed(reason);
                return;
            }

            // Short-circuits, so the mode check runs only when every leg passed; the mode check
            // can also trim UniqueCommodities in place.
            if (!verifyContractTypes(args.ResolutionResult) ||
                !verifyConsistencyWithResolutionMode(args.ResolutionResult))
            {
                ResolveInProgress = false;
                string reason = string.Format("Expression {0} resolution result is invalid.",
                    args.ProposedValue);
                onExpressionResolutionFailed(reason);
                return;
            }

            _spreadExpressionData = args.ResolutionResult;
            _commodityInfos = new Dictionary<string, CommodityInfo>();
            // From here a failure in the commodity stage clears the title with nulls instead of
            // restoring the previous expression.
            _restoreTitleToLastResolved = false;

            Log.Debug("Expression '" + args.ProposedValue + "' resolution success. Start retrieving commodity infos.");

            finishExpressionResolution();
        }

        /// <summary>
        /// The failing request's callback is put back just long enough to deliver the error.
        /// Afterwards the callback restored by restoreTitle is reinstated, unless that error
        /// callback itself started a new Resolve. In that case ResolveInProgress is true again and
        /// the new callback is kept.
        /// </summary>
        private void onExpressionResolutionFailed(string reason)
        {
            string messageBoxText = "[SpreadMatrix] " + reason;

            _spreadMatrixController.RiseMessageLog(messageBoxText);
            Log.Info(messageBoxText);

            EventHandler<ResolveSpreadExpressionEventArgs> failedCallback = _resolutionCallback;
            cleanBeforeNextResolution();
            restoreTitle();
            EventHandler<ResolveSpreadExpressionEventArgs> restoredCallback = _resolutionCallback;
            _resolutionCallback = failedCallback;
            safeCallResolutionCallback(new ResolveSpreadExpressionEventArgs(new QUAREVIAException(reason)));
            if (!ResolveInProgress)
                _resolutionCallback = restoredCallback;
        }

        /// <summary>
        /// The client first receives a result with a null model. Old contract lists are then
        /// emptied and contracts are requested. The cast means the expression data must be a
        /// SpreadExpressionData, otherwise an InvalidCastException is thrown.
        /// </summary>
        private void finishExpressionResolution()
        {
            _commodityInfos = new Dictionary<string, CommodityInfo>();

            safeCallResolutionCallback(new ResolveSpreadExpressionEventArgs((ISpreadMatrixModel) null));

            //Requesting contract symbols for all commodities in expression 
            IList<CommodityInfo> commodities = ((SpreadExpressionData)_spreadExpressionData).UniqueCommoditiyInfos;
            foreach (CommodityInfo info in commodities)
                info.TradableContractsInfo.Clear();

            resolveCommoditySeries(commodities, contractsForCommodityResolved);
        }

        /// <summary>
        /// With exactly one resolved commodity, its native strategy suffixes are scanned in order
        /// and the first that maps to ReducedTick, ReversedCalendar or Calendar wins; with zero or
        /// several commodities, or no match, Calendar is returned.
        /// </summary>
        private SpreadStrategyType getSpecialCalendarStrategyType()
        {
            if (_commodityInfos.Count != 1)
                return SpreadStrategyType.Calendar;

            string[] allStrategies = _commodityInfos.Values.GetTheFirstComeAcrossElement().AllNativeStrategiesSuffixes.ToArray();

            foreach (string strategySuffix in allStrategies)
            {
                SpreadStrategyType strategyType;
                if (tryGetSpreadStrategyTypeFromSuffix(strategySuffix, out strategyType))
                {
                    if (strategyType == SpreadStrategyType.ReducedTick ||
                        strategyType == SpreadStrategyType.ReversedCalendar ||
                        strategyType == SpreadStrategyType.Calendar)
                    {
                        return strategyType;
                    }
                }
            }

            return SpreadStrategyType.Calendar;
        }

        /// <summary>
        /// Strips trailing digits and looks up the rest in SNCData.StrategyTypes. For example,
        /// "XY12" counts 2 digits and looks up "XY", while an all-digit suffix looks up an empty
        /// string. The out value stays Calendar when the lookup fails.
        /// </summary>
        private static bool tryGetSpreadStrategyTypeFromSuffix(string nativeStrategiesSuffix,
            out SpreadStrategyType spreadStrategyType)
        {
            spreadStrategyType = SpreadStrategyType.Calendar;
            if (string.IsNullOrEmpty(nativeStrategiesSuffix))
                return false;

            // native strategies are always with numeric postfixes: first leg, second leg, etc.
            int digitsLen = 0;
            for (int i = nativeStrategiesSuffix.Length - 1; i >= 0; i--)
            {
                if (!char.IsDigit(nativeStrategiesSuffix[i]))
                    break;

                digitsLen++;
            }

            string resolvedStrategiesNoDigits = nativeStrategiesSuffix.Substring(0,
                nativeStrategiesSuffix.Length - digitsLen);
            return SNCData.StrategyTypes.TryGetKey(resolvedStrategiesNoDigits, out spreadStrategyType);
        }

        /// <summary>
        /// A failure for any single commodity aborts the whole resolution with only a message log;
        /// the client callback is not invoked.
        /// </summary>
        private void contractsForCommodityResolved(object sender, AsyncResolveEventArgs<CommodityInfo> args)
        {
            if (!args.IsResolutionSuccessful)
            {
                string messageBoxText =
                    string.Format("[SpreadMatrix] Expression {0} could not be resolved: {1}.",
                        _lastProposedExpression, args.ResolutionFailReason);

                _spreadMatrixController.RiseMessageLog(messageBoxText);

                ResolveInProgress = false;
                cleanBeforeNextResolution();
                restoreTitle();
                return;
            }

            string commoditySymbol = args.ResolutionResult.CommoditySymbol;
            // A duplicate symbol is logged and the first entry kept. Keys come from the result's
            // CommoditySymbol, so they must match the strings in UniqueCommodities for the
            // completeness check to pass.
            if (!_commodityInfos.ContainsKey(commoditySymbol))
            {
                _commodityInfos.Add(commoditySymbol, args.ResolutionResult);
            }
            else
            {
                Log.Error("[SpreadResolver.contractsForCommodityResolved] Commodity {0} already added into _commodityInfos.", args.ProposedValue);
            }

            if (areAllContractsForCommoditiesResolved())
            {
                ResolveInProgress = false;
                fireSymbolChanged();
                ISpreadMatrixModel spreadMatrixModel = buildSpreadMatrixModel();

                safeCallResolutionCallback(new ResolveSpreadExpressionEventArgs(spreadMatrixModel));

                // Snapshots the successful state for rollover and restoreTitle, then starts the
                // periodic check.
                _resolutionRolloverCallback = _resolutionCallback;
                _lastProposedRolloverExpression = _lastProposedExpression;
                _commodityRolloverInfos = _commodityInfos;
                _spreadRolloverExpressionData = _spreadExpressionData;
                _commoditiesRolloverTimer.Enabled = true;
                _restoreTitleToLastResolved = true;
            }
        }

        /// <summary>
        /// Reinstates the last successful expression, callback, data and commodities and re-fires
        /// its title, or sends a SymbolResolved with all values null when no success is on record.
        /// </summary>
        private void restoreTitle()
        {
            if (_restoreTitleToLastResolved)
            {
                _lastProposedExpression = _lastProposedRolloverExpression;
                _resolutionCallback = _resolutionRolloverCallback;
                _spreadExpressionData = _spreadRolloverExpressionData;
                _commodityInfos = _commodityRolloverInfos;

                fireSymbolChanged();
                // A rollover clears the snapshot dictionary, so a restore after that leaves the
                // timer off until the next complete resolution.
                _commoditiesRolloverTimer.Enabled = areAllContractsForCommoditiesResolved();
            }
            else
            {
                EventsHelper.SafeInvoke(SymbolResolved, this, new SymbolChangedEventArgs(null, null, null));
            }
        }

        /// <summary>
        /// Returns true for an empty UniqueCommodities list.
        /// </summary>
        private bool areAllContractsForCommoditiesResolved()
        {
            IList<string> commodities = _spreadExpressionData.UniqueCommodities;
            foreach (string commodity in commodities)
            {
                if (!_commodityInfos.Keys.Contains(commodity))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Answers go to the rollover handler, not the normal one. The timer only runs while the
        /// current data is the last successful state, because cleanBeforeNextResolution disables it
        /// on every new request.
        /// </summary>
        private void commoditiesRolloverTimer_Tick(object sender, EventArgs e)
        {
            // Workaround - force resolving its contracts for commodities 
            // because right now we have no any other way to know then in reality contracts for commodities need update. 
            IList<CommodityInfo> commodities = ((SpreadExpressionData)_spreadExpressionData).UniqueCommoditiyInfos;
            resolveCommoditySeries(commodities, contractsForRolloverCommodityResolved);
        }

        /// <summary>
        /// Compares each fresh answer with the snapshot. A symbol not in the snapshot, or an entry
        /// that is not Equal under CommodityInfo's equality, restarts full resolution of the last
        /// successful expression.
        /// </summary>
        private void contractsForRolloverCommodityResolved(object sender, AsyncResolveEventArgs<CommodityInfo> args)
        {
            // we already changed the expression (andthereby collections _commodityInfos stooo), 
            // but the rollover is called with previous inputs.
            if (_commodityRolloverInfos.Count == 0)
                return;

            bool isRolloverNecessary = false;
            string commoditySymbol = args.ResolutionResult.CommoditySymbol;
            CommodityInfo rolloverCommodityInfo;
            if (!_commodityRolloverInfos.TryGetValue(commoditySymbol, out rolloverCommodityInfo))
            {
                isRolloverNecessary = true;
            }
            else
            {
                if (!Equals(rolloverCommodityInfo, args.ResolutionResult))
                {
                    isRolloverNecessary = true;
                }
            }

            if (isRolloverNecessary)
            {
                // The snapshot is normally the same dictionary as _commodityInfos, so both are
                // emptied. The empty snapshot makes the remaining answers of this tick return
                // early.
                _commodityRolloverInfos.Clear();
                _restoreTitleToLastResolved = false;
                cleanBeforeNextResolution();
                // Set after cleanBeforeNextResolution, which would otherwise null it, so the
                // client gets the rebuilt model.
                _resolutionCallback = _resolutionRolloverCallback;
                ResolveInProgress = true;
                EventsHelper.SafeInvoke(SymbolResolved, this,
                    new SymbolChangedEventArgs(_lastProposedRolloverExpression, _lastProposedRolloverExpression,
                        _lastProposedRolloverExpression));
                // Timer of rollover must be restarted after finishing this rollover process.

                string messageBoxText = string.Format(
                    "[SpreadMatrix] Commodity contracts for {0} were changed, updating.",
                    _lastProposedRolloverExpression);

                _spreadMatrixController.RiseMessageLog(messageBoxText);

                // The callback of the last resolved expression is set again, so the client
                // receives the rebuilt model.
                _spreadExpressionResolver.ResolveExpression(_lastProposedRolloverExpression,
                    expressionResolvedCallback);
            }
        }

        /// <summary>
        /// The intra-commodity flag and the special calendar type are both taken from current
        /// state, so this must run while _commodityInfos is complete.
        /// </summary>
        private ISpreadMatrixModel buildSpreadMatrixModel()
        {
            IDictionary<string, IList<ContractResolutionInfo>> commoditiesToContractsNames =
                buildFullContractsList();

            bool isIntraCommodities = (_resolutionMode == ResolutionMode.IntraCommodityStrategies);

            var spreadMatrixModel = new SpreadMatrixModel(_spreadExpressionData, _injector, _syncInvoke, 
                commoditiesToContractsNames, isIntraCommodities, getSpecialCalendarStrategyType());
            Log.Verbose("[SpreadResolver] Spread Matrix Model created.");
            return spreadMatrixModel;
        }

        /// <summary>
        /// Picks the title source by mode: first-leg descriptions in IntraCommodityStrategies mode,
        /// QFormula helpers for a QFormula, otherwise the expression's own short and long forms.
        /// Index 0 requires at least one leg and one unique commodity.
        /// </summary>
        private void fireSymbolChanged()
        {
            // short and long form
            string titleShortForm;
            string titleLongForm;
            string titleExtendedTooltip = null;

            if (_resolutionMode == ResolutionMode.IntraCommodityStrategies)
            {
                ILegInfo legInfo = _spreadExpressionData.ExpressionLegs[0];
                titleShortForm = SpreadMatrixModel.PostProcessDescription(legInfo.CommodityDisplayShort, legInfo.OperatorName, true);
                titleLongForm = SpreadMatrixModel.PostProcessDescription(legInfo.CommodityDescription, legInfo.OperatorName, false);
            }
            else if (_spreadExpressionData.IsQFormula)
            {
                titleShortForm = QFormulaUtils.GetShortTitle(_spreadExpressionData);
                titleLongForm = QFormulaUtils.GetLongTitle(_spreadExpressionData);
                titleExtendedTooltip = QFormulaUtils.GetExtendedTooltip(_spreadExpressionData);
            }
            else
            {
                titleLongForm = _spreadExpressionData.LongSpreadExpression;
                titleShortForm = _spreadExpressionData.ShortSpreadExpression;
            }

            // aliases
            string leg1CommoditySymbol = _spreadExpressionData.UniqueCommodities[0];
            // With a single commodity both aliases are the same. For example, ["A"] gives leg1 =
            // leg2 = "A".
            string leg2CommoditySymbol = _spreadExpressionData.UniqueCommodities.Count > 1
                ? _spreadExpressionData.UniqueCommodities[1]
                : leg1CommoditySymbol;
            // explicit expression
            string oriExpression = _spreadExpressionData.RawSpreadExpression;

            EventsHelper.SafeInvoke(SymbolResolved, this, new SymbolChangedEventArgs(titleLongForm, titleShortForm,
                _spreadExpressionData.ProposedExpression, oriExpression, leg1CommoditySymbol, leg2CommoditySymbol, _spreadExpressionData.QFormulaGuid,
                titleExtendedTooltip));
        }

        /// <summary>
        /// Follows the order of UniqueCommodities; a commodity without a resolved entry is logged
        /// and left out of the map.
        /// </summary>
        private IDictionary<string, IList<ContractResolutionInfo>> buildFullContractsList()
        {
            IDictionary<string, IList<ContractResolutionInfo>> commoditiesToContractsNames =
                new Dictionary<string, IList<ContractResolutionInfo>>(_commodityInfos.Values.Count);
            foreach (string commodity in _spreadExpressionData.UniqueCommodities)
            {
                CommodityInfo commodityInfo;
                if (_commodityInfos.TryGetValue(commodity, out commodityInfo))
                {
                    commoditiesToContractsNames.Add(commodityInfo.CommoditySymbol,
                        commodityInfo.TradableContractsInfo);
                }
                else
                {
                    Log.Error("[SpreadResolver] can't find commodity name {0} in the list of resolved commodities",
                        commodity);
                }
            }

            return commoditiesToContractsNames;
        }

        /// <summary>
        /// Leaves the rollover snapshot and expression data untouched. Both commodity handlers are
        /// cancelled because normal and rollover requests can be pending.
        /// </summary>
        private void cleanBeforeNextResolution()
        {
            _commoditiesRolloverTimer.Enabled = false;
            _resolutionCallback = null;
            if (_commodityInfoResolver != null)
            {
                _commodityInfoResolver.TryCancelResolution(contractsForCommodityResolved);
                _commodityInfoResolver.TryCancelResolution(contractsForRolloverCommodityResolved);
            }
        }

        /// <summary>
        /// Stops at the first unsupported leg, reporting that leg's commodity.
        /// </summary>
        private bool verifyContractTypes(ISpreadExpressionInfo data)
        {
            foreach (ILegInfo info in data.ExpressionLegs)
            {
                if (!info.IsContractTypeSupported)
                {
                    Log.Info("[SpreadResolver] Expression {0} resolved with unsupported contract type.",
                        data.ShortSpreadExpression);

                    string messageBoxText = string.Format("[SpreadMatrix] {0}: contract type is not supported.",
                        info.Commodity);

                    _spreadMatrixController.RiseMessageLog(messageBoxText);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// More than two unique commodities fails in any mode. CalendarSpreads also limits legs to
        /// two. Every other mode always passes but keeps only the first unique commodity, modifying
        /// the data's list in place; for example, two commodities become one.
        /// </summary>
        private bool verifyConsistencyWithResolutionMode(ISpreadExpressionInfo data)
        {
            if (data.UniqueCommodities.Count > 2)
            {
                _spreadMatrixController.RiseMessageLog(
                    "[SpreadMatrix] Spread Matrix does not support spread expressions with more than two legs.");
                return false;
            }

            if (_resolutionMode == ResolutionMode.CalendarSpreads)
            {
                if (data.ExpressionLegs.Length > 2)
                {
                    _spreadMatrixController.RiseMessageLog(
                        "[SpreadMatrix] Spread Matrix in this mode does not support spread expressions with more than two legs.");
                    return false;
                }

                return true;
            }

            if (data.IsQFormula)
            {
                _spreadMatrixController.RiseMessageLog(
                    "[SpreadMatrix] Unable to apply QFormula in Spread Pyramid, first leg was used.");
            }

            if (data.UniqueCommodities.Count == 2)
            {
                data.UniqueCommodities.RemoveAt(1);
            }

            if (data.ExpressionLegs.Length != 1)
            {
                Log.Info("[SpreadResolver] Spread expression '{0}' was simplified.",
                    data.ShortSpreadExpression);
            }

            return true;
        }

        /// <summary>
        /// Does nothing while no callback is set. If the client throws, the error is reported and
        /// cleanBeforeNextResolution stops the timer, drops the callback and cancels commodity
        /// requests.
        /// </summary>
        private void safeCallResolutionCallback(ResolveSpreadExpressionEventArgs e)
        {
            if (_resolutionCallback != null)
            {
                try
                {
                    Log.Debug("[SpreadResolver] safeCallResolutionCallback({0}).", (object)e.Exception ?? e.Model);
                    _resolutionCallback(this, e);
                }
                catch (Exception exception) //do not interrupt resolution process if client callback is faulty
                {
                    ErrorHandlingUtils.HandleError(exception, "[SpreadResolver] _resolutionCallback rose an exception!");
                    cleanBeforeNextResolution();
                }
            }
        }

        /// <summary>
        /// In IntraCommodityStrategies mode only the first commodity is requested; otherwise one
        /// request per commodity, each answered separately. An empty list sends no request, so the
        /// callback never runs.
        /// </summary>
        private void resolveCommoditySeries(IList<CommodityInfo> commodities, EventHandler<AsyncResolveEventArgs<CommodityInfo>> callback)
        {
            if (_commodityInfoResolver == null)
                return;

            if (_resolutionMode == ResolutionMode.IntraCommodityStrategies && commodities.Count > 0)
            {
                _commodityInfoResolver.ResolveCommoditySeries(commodities[0], callback);
            }
            else
            {
                foreach (CommodityInfo info in commodities)
                {
                    _commodityInfoResolver.ResolveCommoditySeries(info, callback);
                }
            }
        }

        #endregion
    }
}
