/*
 * Keeps per-symbol caches of what an order entry can offer, such as allowed market, limit and stop
 * order parameters, duration and fill policies, order modes, speculation-type and
 * short-sale-tagging availability, and a chosen extended order side, and answers getters and
 * setters from them. AddSymbol, RemoveSymbol and ReplaceSymbol keep one symbol's entries in step,
 * while the On* event handlers clear and rebuild whole caches from the symbols the SymbolManager
 * reports. The order-property maps are filled through IOrdPosTrkUtility checks against the current
 * trading account, and the per-symbol contract-account preferences object is the shared state that
 * every preferred-value getter and setter reads or writes. Getters fall back to empty lists or
 * fixed defaults when a symbol has no cached entry. Most failures of type FxQuoteboardException or
 * OrdPosTrkException are logged rather than passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Trading.FxQuoteboard.Model
{
    /// <summary>
    /// Provides properties related to order set based on preferences and contract root settings
    /// of specific symbol.
    /// </summary>
    internal sealed class OrderPropertiesManager : IOrderPropertiesManager
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPropertiesManager"/> class.
        /// </summary>
        public OrderPropertiesManager(
            SymbolManager symbolManager,
            TradingStateManager tradingStateManager,
            ITradingPreferencesProvider tradingPreferencesProvider,
            IContractRootSettingsProvider contractRootSettingsProvider,
            IOrdPosTrkUtility ordPosTrkUtility
            )
        {
            // The constructor only stores collaborators and creates empty maps, so every getter
            // returns its empty or default value until AddSymbol or an event handler has filled
            // the entries for a symbol.
            _symbolManager = symbolManager;
            _tradingStateManager = tradingStateManager;
            _tradingPreferencesProvider = tradingPreferencesProvider;
            _ordPosTrkUtility = ordPosTrkUtility;
            _contractRootSettingsProvider = contractRootSettingsProvider;
            // This map is the gate for all preferred-value getters and setters: a symbol is
            // missing here when trading was not allowed for it at add time or when adding its
            // order properties failed.
            _symbolIdToIContractAccountTradingPreferences = new Dictionary<SymbolId, IContractAccountTradingPreferences>();
            _symbolIdToAvailableMarketOrderParameters = new Dictionary<SymbolId, IEnumerable<OrderParameters>>();
            _symbolIdToAvailableLimitOrderParameters = new Dictionary<SymbolId, IEnumerable<OrderParameters>>();
            _symbolIdToAvailableStopOrderParameters = new Dictionary<SymbolId, IEnumerable<OrderParameters>>();
            _symbolIdToAvailableOrderDurationAndFillPolicies =
                new Dictionary<SymbolId, IEnumerable<OrderDurationAndFillPolicy>>();
            _symbolIdToAvailableOrderModes = new Dictionary<SymbolId, IEnumerable<OrderMode>>();
            _symbolIdToOrderSpeculationTypesAvailability = new Dictionary<SymbolId, bool>();
            _symbolIdToShortSaleTaggingAvailability = new Dictionary<SymbolId, bool>();
            _symbolIdToExtendedOrderSide = new Dictionary<SymbolId, ExtendedOrderSide>();
        }

        /// <summary>
        /// Static constructor.
        /// </summary>
        static OrderPropertiesManager()
        {
            // The order of this array matters, because addAvailableOrderDurationAndFillPolicies
            // walks it in sequence, so each symbol's available list keeps this order and drops
            // entries that no order parameter allows.
            _fxQuoteboardOrderDurationAndFillPolicies = new[]
            {
                new OrderDurationAndFillPolicy(OrderDuration.Day),
                new OrderDurationAndFillPolicy(OrderDuration.ImmediateOrCancel),
                new OrderDurationAndFillPolicy(OrderDuration.GoodTillCancel),
                new OrderDurationAndFillPolicy(OrderDuration.FillOrKill),
                new OrderDurationAndFillPolicy(OrderDuration.GoodTillDateTime),
                new OrderDurationAndFillPolicy(OrderDuration.GoodForTimePeriod),
                new OrderDurationAndFillPolicy(OrderDuration.AllNormalSettlementSessions),
                new OrderDurationAndFillPolicy(OrderDuration.NextNormalSettlementSession),
                new OrderDurationAndFillPolicy(OrderDuration.NextMarketWideTradingSession),
                new OrderDurationAndFillPolicy(OrderDuration.Day, OrderFillPolicy.FillOrKill),
                new OrderDurationAndFillPolicy(OrderDuration.ImmediateOrCancel, OrderFillPolicy.FillOrKill),
                new OrderDurationAndFillPolicy(OrderDuration.Day, OrderFillPolicy.FillAndPass),
                new OrderDurationAndFillPolicy(OrderDuration.ImmediateOrCancel, OrderFillPolicy.FillAndPass),
                new OrderDurationAndFillPolicy(OrderDuration.GoodTillCancel, OrderFillPolicy.FillAndPass),
                new OrderDurationAndFillPolicy(OrderDuration.GoodTillDateTime, OrderFillPolicy.FillAndPass),
                new OrderDurationAndFillPolicy(OrderDuration.GoodForTimePeriod, OrderFillPolicy.FillAndPass)
            };
            // The default is the first array entry, a Day duration with no fill policy;
            // checkConsistency falls back to it, and GetPreferredOrderDurationAndFillPolicy builds
            // an equal-looking Day value on failure.
            _defaultOrderDurationAndFillPolicy = _fxQuoteboardOrderDurationAndFillPolicies.First();

            // OrderSpeculationType.None is left out of the offered list, matching
            // SetPreferredOrderSpeculationType, which rejects None.
            _orderSpeculationTypes = new[]
            {
                OrderSpeculationType.Regular,
                OrderSpeculationType.Speculative,
                OrderSpeculationType.NonSpeculativeHedge
            };

            // One static array is shared by every symbol; GetAvailableExtendedOrderSides returns
            // it as is for any symbol where short-sale tagging is available.
            _extendedOrderSides = new[]
            {
                ExtendedOrderSide.Default,
                ExtendedOrderSide.LongUndisclosed,
                ExtendedOrderSide.LongActual,
                ExtendedOrderSide.ShortActual,
                ExtendedOrderSide.ShortExempt
            };
        }

        #endregion

        #region Public and IOrderPropertiesManager implementation methods

        /// <summary>
        /// Called when a new symbol is added to underlying symbol list.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol id of a new symbol.
        /// </param>
        public void AddSymbol(SymbolId symbolId)
        {
            // The two steps are independent: order properties are skipped when trading is not
            // allowed for the symbol, yet the contract-root flags are still added. A symbol must
            // be removed before it is added again, because the add helpers use Dictionary.Add,
            // which throws ArgumentException on a duplicate key, and neither helper catches that
            // exception.
            addOrderProperties(symbolId);
            addContractRootSettings(symbolId);
        }

        /// <summary>
        /// Called when a symbol is removed from underlying symbol list.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol id of a removed symbol.
        /// </param>
        public void RemoveSymbol(SymbolId symbolId)
        {
            // Dictionary.Remove returns false for a missing key instead of throwing, so removing a
            // symbol that was never added, or was only partly added, leaves the maps unchanged.
            removeOrderProperties(symbolId);
            removeContractRootSettings(symbolId);
            // The chosen extended order side is dropped along with the symbol, so a later re-add
            // starts from ExtendedOrderSide.Default.
            _symbolIdToExtendedOrderSide.Remove(symbolId);
        }

        /// <summary>
        /// Called when a symbol is replaced from underlying symbol list.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol id of a replaced symbol.
        /// </param>
        public void ReplaceSymbol(SymbolId symbolId)
        {
            // Removing first is required because the add path uses Dictionary.Add; it also resets
            // the symbol's extended order side to Default and rereads its preferences, root
            // settings and account checks.
            RemoveSymbol(symbolId);
            AddSymbol(symbolId);
        }

        /// <summary>
        /// Gets available limit order params.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Limit orders.
        /// </returns>
        public IEnumerable<OrderParameters> GetAvailableLimitOrderParameters(SymbolId symbolId)
        {
            IEnumerable<OrderParameters> orderParameters;
            // When the symbol has an entry, the cached list built by
            // addAvailableLimitOrderParameters is returned, holding at most plain Limit and
            // trailing Limit in that order.
            if (_symbolIdToAvailableLimitOrderParameters.TryGetValue(symbolId, out orderParameters))
            {
                return orderParameters;
            }

            // A new empty list is returned for a symbol that was never added, for which trading
            // was not allowed, or whose order properties were removed after a failure.
            return new List<OrderParameters>();
        }

        /// <summary>
        /// Gets available stop order params.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Stop orders.
        /// </returns>
        public IEnumerable<OrderParameters> GetAvailableStopOrderParameters(SymbolId symbolId)
        {
            IEnumerable<OrderParameters> orderParameters;
            // The cached list holds up to eight stop and stop-limit variants, in the order
            // addAvailableStopOrderParameters tried them.
            if (_symbolIdToAvailableStopOrderParameters.TryGetValue(symbolId, out orderParameters))
            {
                return orderParameters;
            }

            return new List<OrderParameters>();
        }

        /// <summary>
        /// Gets available order duration and fill policy.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Available order durations and fill policies.
        /// </returns>
        public IEnumerable<OrderDurationAndFillPolicy> GetAvailableOrderDurationAndFillPolicies(SymbolId symbolId)
        {
            IEnumerable<OrderDurationAndFillPolicy> orderDurationAndFillPolicies;
            // The cached list keeps the order of the static policy array, with each policy listed
            // at most once.
            if (_symbolIdToAvailableOrderDurationAndFillPolicies.TryGetValue(symbolId, out orderDurationAndFillPolicies))
            {
                return orderDurationAndFillPolicies;
            }

            return new List<OrderDurationAndFillPolicy>();
        }

        /// <summary>
        /// Gets available order modes.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Available order modes.
        /// </returns>
        public IEnumerable<OrderMode> GetAvailableOrderModes(SymbolId symbolId)
        {
            IEnumerable<OrderMode> orderModes;
            // An added symbol always has at least OrderMode.Simple here; an empty list means the
            // symbol has no order properties.
            if (_symbolIdToAvailableOrderModes.TryGetValue(symbolId, out orderModes))
            {
                return orderModes;
            }

            return new List<OrderMode>();
        }

        /// <summary>
        /// Gets available order speculation types.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Available order speculation types.
        /// </returns>
        public IEnumerable<OrderSpeculationType> GetAvailableOrderSpeculationTypes(SymbolId symbolId)
        {
            bool isSpeculationTypeAvailable;
            // Both conditions are needed: the flag is missing when the global ShowSpeculationType
            // preference was off at build time, and it is false when the contract root does not
            // require a speculation type.
            if (_symbolIdToOrderSpeculationTypesAvailability.TryGetValue(symbolId, out isSpeculationTypeAvailable) &&
                isSpeculationTypeAvailable)
            {
                return _orderSpeculationTypes;
            }

            return new List<OrderSpeculationType>();
        }

        /// <summary>
        /// Gets available order fill effects.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Available order fill effects.
        /// </returns>
        public IEnumerable<OrderFillEffect> GetAvailableOrderFillEffects(SymbolId symbolId)
        {
            // Nothing is cached for fill effects; root settings and preferences are read on every
            // call, and exceptions from these lookups are not caught here.
            string rootSymbol = _symbolManager.GetSymbolSpecification(symbolId)
                .RootSymbol;
            PositionTrackingType positionTrackingType = _contractRootSettingsProvider.GetPositionTrackingType(rootSymbol);
            OpenCloseType openCloseType = _contractRootSettingsProvider.GetOpenCloseType(rootSymbol);
            // This flag is true when the net position is shown or the preferred mode is Bracket.
            // It is passed to the utility to choose which fill effects are offered.
            bool isCombinedPositionView = _tradingPreferencesProvider.GlobalTradingPreferences.IsCombinedNetPositionShown ||
                                          GetPreferredOrderMode(symbolId) == OrderMode.Bracket;
            // GetPreferredOrderMode catches its own failures and returns Simple, so a symbol
            // without cached preferences counts as non-bracket unless the combined net position is
            // shown.
            return _ordPosTrkUtility.GetAvailableOrderFillEffectValues(positionTrackingType, openCloseType,
                                                                      isCombinedPositionView);
        }

        /// <summary>
        /// Gets available extended order sides.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Available extended order sides.
        /// </returns>
        public IEnumerable<ExtendedOrderSide> GetAvailableExtendedOrderSides(SymbolId symbolId)
        {
            bool isExtendedOrderSidesAvailable;
            // As with speculation types, a missing flag means ShowShortSale was off at build time,
            // while false means the root setting or the trading account does not allow tagging.
            if (_symbolIdToShortSaleTaggingAvailability.TryGetValue(symbolId, out isExtendedOrderSidesAvailable) &&
                isExtendedOrderSidesAvailable)
            {
                return _extendedOrderSides;
            }

            return new List<ExtendedOrderSide>();
        }

        /// <summary>
        /// Gets preferred limit order params.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Returns preferred limit order params.
        /// </returns>
        public OrderParameters GetPreferredLimitOrderParameters(SymbolId symbolId)
        {
            try
            {
                // A limit or trailing-limit choice saved through SetPreferredOrderParameters is
                // read back from the same three preference fields used here.
                IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
                return new OrderParameters(
                    preferences.PreferredLimitActionOrderType,
                    preferences.PreferredLimitActionExecutionInstruction,
                    preferences.PreferredLimitActionGenericOrderTypeId
                    );
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(e, "[OrderPropertiesManager.GetPreferredLimitOrderParameters] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[OrderPropertiesManager.GetPreferredLimitOrderParameters] Call failed for SymbolId: {0}.", symbolId);
            }

            // This fallback is built with the two-argument constructor, so no generic order type
            // id is passed; IsDurationAvailableForPreferredOrder may pass it on to the utility
            // check.
            return new OrderParameters(OrderType.None, ExecuteInstructions.None);
        }

        /// <summary>
        /// Gets preferred stop order params.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Returns preferred stop order params.
        /// </returns>
        public OrderParameters GetPreferredStopOrderParameters(SymbolId symbolId)
        {
            try
            {
                // Stop and StopLimit choices share these three stop fields, because
                // SetPreferredOrderParameters writes both order types into the same slot.
                IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
                return new OrderParameters(
                    preferences.PreferredStopActionOrderType,
                    preferences.PreferredStopActionExecutionInstruction,
                    preferences.PreferredStopActionGenericOrderTypeId
                    );
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(e, "[OrderPropertiesManager.GetPreferredStopOrderParameters] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[OrderPropertiesManager.GetPreferredStopOrderParameters] Call failed for SymbolId: {0}.", symbolId);
            }

            return new OrderParameters(OrderType.None, ExecuteInstructions.None);
        }

        /// <summary>
        /// Gets preferred order duration and fill policy.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Preferred order duration and fill policy.
        /// </returns>
        public OrderDurationAndFillPolicy GetPreferredOrderDurationAndFillPolicy(SymbolId symbolId)
        {
            try
            {
                IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
                // The stored policy is returned without checking it against the symbol's available
                // list; checkConsistency is what resets it when no preferred order allows it.
                return preferences.PreferredOrderDurationAndFillPolicy;
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(e, "[OrderPropertiesManager.GetPreferredOrderDurationAndFillPolicy] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[OrderPropertiesManager.GetPreferredOrderDurationAndFillPolicy] Call failed for SymbolId: {0}.", symbolId);
            }

            // This fallback has the same duration as the static default, Day with no fill policy,
            // but it is a new instance.
            return new OrderDurationAndFillPolicy(OrderDuration.Day);
        }

        /// <summary>
        /// Gets preferred order mode.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Preferred order mode.
        /// </returns>
        public OrderMode GetPreferredOrderMode(SymbolId symbolId)
        {
            try
            {
                IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
                // GetAvailableOrderFillEffects and GetPreferredOrderFillEffect both call this, and
                // a Bracket result makes them treat the position view as combined.
                return preferences.PreferredOrderMode;
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(e, "[OrderPropertiesManager.GetPreferredOrderMode] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[OrderPropertiesManager.GetPreferredOrderMode] Call failed for SymbolId: {0}.", symbolId);
            }

            return OrderMode.Simple;
        }

        /// <summary>
        /// Gets preferred order speculation type.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Preferred order speculation type.
        /// </returns>
        public OrderSpeculationType GetPreferredOrderSpeculationType(SymbolId symbolId)
        {
            try
            {
                // OrderSpeculationType.Regular below is also what callers see when the symbol has
                // no cached preferences.
                return getTradingPreferences(symbolId)
                    .OrderSpeculationType;
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(
                    e, "[OrderPropertiesManager.GetPreferredOrderSpeculationType] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(
                    e, "[OrderPropertiesManager.GetPreferredOrderSpeculationType] Call failed for SymbolId: {0}.", symbolId);
            }

            return OrderSpeculationType.Regular;
        }

        /// <summary>
        /// Gets preferred order fill effect.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Preferred order fill effect.
        /// </returns>
        public OrderFillEffect GetPreferredOrderFillEffect(SymbolId symbolId)
        {
            // defaultFillEffect starts as Default and becomes Auto once a combined view is
            // detected; the catch path returns whichever value it holds when the failure happens.
            OrderFillEffect defaultFillEffect = OrderFillEffect.Default;
            try
            {
                string rootSymbol = _symbolManager.GetSymbolSpecification(symbolId)
                    .RootSymbol;
                OpenCloseType openCloseType = _contractRootSettingsProvider.GetOpenCloseType(rootSymbol);
                // A root with no open/close type always yields None, whatever is stored, and this
                // check runs before any preference lookup.
                if (openCloseType == OpenCloseType.None)
                {
                    return OrderFillEffect.None;
                }

                // The mode lookup runs only when the combined net position is not shown, because
                // || stops at the first true operand.
                bool isCombinedPositionView = _tradingPreferencesProvider.GlobalTradingPreferences.IsCombinedNetPositionShown ||
                                              GetPreferredOrderMode(symbolId)==OrderMode.Bracket;

                if (isCombinedPositionView)
                {
                    defaultFillEffect = OrderFillEffect.Auto;
                }

                // The stored fill effect is then adjusted. Example: combined view on, root
                // open/close type AverageCost, stored None gives Auto. Example: stored Close on a
                // root whose tracking type is not Net gives Open. Example: stored Default with no
                // combined view stays Default.
                PositionTrackingType positionTrackingType = _contractRootSettingsProvider.GetPositionTrackingType(rootSymbol);
                OrderFillEffect preferredOrderFillEffect = getTradingPreferences(symbolId)
                    .OrderFillEffect;
                switch (preferredOrderFillEffect)
                {
                    case OrderFillEffect.None:
                        // None is replaced with the default effect (Default, or Auto in a combined
                        // view) only for AverageCost roots; for any other open/close type the
                        // stored None is kept.
                        return openCloseType == OpenCloseType.AverageCost
                            ? defaultFillEffect
                            : preferredOrderFillEffect;
                    case OrderFillEffect.Default:
                        // For a stored Default this gives the same result as returning
                        // defaultFillEffect.
                        return isCombinedPositionView
                            ? OrderFillEffect.Auto
                            : preferredOrderFillEffect;
                    case OrderFillEffect.Close:
                        // Close is kept only for Net position tracking; any other tracking type
                        // turns it into Open.
                        return
                            positionTrackingType != PositionTrackingType.Net
                                ? OrderFillEffect.Open
                                : preferredOrderFillEffect;
                    // Every other stored fill effect is returned unchanged.
                    default:
                        return preferredOrderFillEffect;
                }
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(
                    e, "[OrderPropertiesManager.GetPreferredOrderFillEffect] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(
                    e, "[OrderPropertiesManager.GetPreferredOrderFillEffect] Call failed for SymbolId: {0}.", symbolId);
            }

            // Example: combined net position shown and no cached preferences for the symbol; the
            // lookup at the switch fails after defaultFillEffect became Auto, so Auto is returned.
            return defaultFillEffect;
        }

        /// <summary>
        /// Gets extended order side.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Extended order side.
        /// </returns>
        public ExtendedOrderSide GetExtendedOrderSide(SymbolId symbolId)
        {
            ExtendedOrderSide extendedOrderSide;
            // Only SetExtendedOrderSide writes this map, and removals, account changes and lost
            // tagging permission clear entries, which turns the result back to Default.
            if (_symbolIdToExtendedOrderSide.TryGetValue(symbolId, out extendedOrderSide))
            {
                return extendedOrderSide;
            }

            return ExtendedOrderSide.Default;
        }

        /// <summary>
        /// Returns the preferred locate id only where the contract root allows order locate ids,
        /// and string.Empty otherwise. Unlike the preferred-value getters, it catches nothing, so a
        /// failed preference lookup reaches the caller.
        /// </summary>
        public string GetDefaultLocateID(SymbolId symbolId)
        {
            var symbolSpec = _symbolManager.GetSymbolSpecification(symbolId);
            if (_contractRootSettingsProvider.IsOrderLocateIdAllowed(symbolSpec.RootSymbol))
            {
                return getTradingPreferences(symbolId).DefaultLocateID;
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets preferred order params.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <param name="orderParameters">
        /// Order Parameters.
        /// </param>
        public void SetPreferredOrderParameters(SymbolId symbolId, OrderParameters orderParameters)
        {
            // The matching OrderType.None fallback of the getters is never written here, because
            // only these three order types are accepted.
            try
            {
                IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
                // The routing follows the order type alone: Limit fills the limit slot, while Stop
                // and StopLimit both fill the stop slot, so saving one replaces the other.
                switch (orderParameters.OrderType)
                {
                    case OrderType.Limit:
                        preferences.PreferredLimitActionOrderType = orderParameters.OrderType;
                        preferences.PreferredLimitActionExecutionInstruction = orderParameters.ExecuteInstructions;
                        preferences.PreferredLimitActionGenericOrderTypeId = orderParameters.GenericOrderId;
                        // All three fields are set before Apply is called, so the type,
                        // instruction and generic id are applied together.
                        preferences.Apply();
                        break;
                    case OrderType.Stop:
                    case OrderType.StopLimit:
                        preferences.PreferredStopActionOrderType = orderParameters.OrderType;
                        preferences.PreferredStopActionExecutionInstruction = orderParameters.ExecuteInstructions;
                        preferences.PreferredStopActionGenericOrderTypeId = orderParameters.GenericOrderId;
                        preferences.Apply();
                        break;
                    default:
                        // Market and any other order type are rejected here, so the preferred
                        // market parameters read by getPreferredMarketOrderParameters are never
                        // changed through this class.
                        throw ExceptionUtility.CreateAndLog(
                            "OrderPropertiesManager", "SetPreferredOrderParameters", "Invalid order type {0}.",
                            orderParameters.OrderType);
                }
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(e, "[OrderPropertiesManager.SetPreferredOrderParameters] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[OrderPropertiesManager.SetPreferredOrderParameters] Call failed for SymbolId: {0}.", symbolId);
            }
        }

        /// <summary>
        /// Sets preferred order duration and fill policy.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <param name="orderDurationAndFillPolicy">
        /// Order duration and fill policy.
        /// </param>
        public void SetPreferredOrderDurationAndFillPolicy(
            SymbolId symbolId, OrderDurationAndFillPolicy orderDurationAndFillPolicy)
        {
            try
            {
                IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
                // The value is not checked against GetAvailableOrderDurationAndFillPolicies;
                // checkConsistency is called only while order properties are built, so a value
                // that no order allows stays until the next rebuild.
                preferences.PreferredOrderDurationAndFillPolicy = orderDurationAndFillPolicy;
                preferences.Apply();
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(e, "[OrderPropertiesManager.SetPreferredOrderDurationAndFillPolicy] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[OrderPropertiesManager.SetPreferredOrderDurationAndFillPolicy] Call failed for SymbolId: {0}.", symbolId);
            }
        }

        /// <summary>
        /// Sets preferred order mode.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <param name="orderMode">
        /// Order mode.
        /// </param>
        public void SetPreferredOrderMode(SymbolId symbolId, OrderMode orderMode)
        {
            try
            {
                IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
                // The mode is not checked against GetAvailableOrderModes, so Bracket can be stored
                // even where only Simple is offered; a stored Bracket changes the fill effects
                // offered.
                preferences.PreferredOrderMode = orderMode;
                preferences.Apply();
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(e, "[OrderPropertiesManager.SetPreferredOrderMode] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[OrderPropertiesManager.SetPreferredOrderMode] Call failed for SymbolId: {0}.", symbolId);
            }
        }

        /// <summary>
        /// Sets preferred order speculation type.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <param name="orderSpeculationType">
        /// Order speculation type.
        /// </param>
        public void SetPreferredOrderSpeculationType(
            SymbolId symbolId, OrderSpeculationType orderSpeculationType)
        {
            try
            {
                // The check runs before the preferences are fetched, so a None value never reaches
                // the preferences object.
                ExceptionUtility.Verify(orderSpeculationType != OrderSpeculationType.None,
                    "Invalid speculation type value: {0}", orderSpeculationType);
                IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
                preferences.OrderSpeculationType = orderSpeculationType;
                preferences.Apply();
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(
                    e, "[OrderPropertiesManager.SetPreferredOrderSpeculationType] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(
                    e, "[OrderPropertiesManager.SetPreferredOrderSpeculationType] Call failed for SymbolId: {0}.", symbolId);
            }
        }

        /// <summary>
        /// Sets preferred order fill effect.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <param name="orderFillEffect">
        /// Order fill effect.
        /// </param>
        public void SetPreferredOrderFillEffect(SymbolId symbolId, OrderFillEffect orderFillEffect)
        {
            try
            {
                // The value must be one of the fill effects currently offered, which depend on
                // root settings, the combined net position setting and the preferred order mode at
                // the moment of the call.
                ExceptionUtility.Verify(
                    GetAvailableOrderFillEffects(symbolId).Contains(orderFillEffect),
                    "Invalid order fill effect value: {0}", orderFillEffect);
                IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
                preferences.OrderFillEffect = orderFillEffect;
                preferences.Apply();
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(
                    e, "[OrderPropertiesManager.SetPreferredOrderFillEffect] Call failed for SymbolId: {0}.", symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(
                    e, "[OrderPropertiesManager.SetPreferredOrderFillEffect] Call failed for SymbolId: {0}.", symbolId);
            }
        }

        /// <summary>
        /// Sets extended order side.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <param name="extendedOrderSide">
        /// Extended order side.
        /// </param>
        public void SetExtendedOrderSide(SymbolId symbolId, ExtendedOrderSide extendedOrderSide)
        {
            try
            {
                // Default is always accepted; any other side needs both the root's short-sale
                // tagging setting and the account's AllowExtendedSide. The symbol does not need
                // cached order properties.
                ExceptionUtility.Verify(
                    isShortSaleTaggingAllowed(symbolId) || extendedOrderSide == ExtendedOrderSide.Default,
                    "Non-default extended order side {0} is specified for symbol which does not support short sales tagging",
                    extendedOrderSide);

                // The side is kept only in this in-memory map, not in the trading preferences, so
                // it does not go through Apply and is cleared on account change or symbol removal.
                _symbolIdToExtendedOrderSide[symbolId] = extendedOrderSide;
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(e, "[OrderPropertiesManager.SetExtendedOrderSide] Call failed for SymbolId: {0}.", symbolId);
            }
        }

        /// <summary>
        /// Gets flag indicating whether specified duration and fill policy can be used for preferred orders.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <param name="orderDurationAndFillPolicy">
        /// Order duration and FillPolicy.
        /// </param>
        /// <returns>
        /// Flag indicating whether specified duration and fill policy can be used for preferred orders.
        /// </returns>
        public bool IsDurationAvailableForPreferredOrder(
            SymbolId symbolId, OrderDurationAndFillPolicy orderDurationAndFillPolicy)
        {
            // When trading is not allowed for the symbol the policy is reported unavailable
            // without querying the utility.
            if (!_tradingStateManager.IsTradingAllowed(symbolId))
            {
                return false;
            }

            string fullSymbol = _symbolManager.GetSymbolSpecification(symbolId)
                .FullSymbol;
            // These three calls each fall back to OrderType.None parameters when preferences are
            // missing, and those fallback parameters are still passed to the utility below.
            OrderParameters preferredMarketOrderParameters = getPreferredMarketOrderParameters(symbolId);
            OrderParameters preferredLimitOrderParameters = GetPreferredLimitOrderParameters(symbolId);
            OrderParameters preferredStopOrderParameters = GetPreferredStopOrderParameters(symbolId);
            AccountId tradingAccountId = _tradingStateManager.GetTradingAccountId();

            // The policy counts as available if any one of the preferred market, limit or stop
            // parameters allows it, tried in that order and stopping at the first true.
            return _ordPosTrkUtility.IsDurationAndFillPolicyAllowedForOrder(
                fullSymbol, tradingAccountId, orderDurationAndFillPolicy, preferredMarketOrderParameters)
                   || _ordPosTrkUtility.IsDurationAndFillPolicyAllowedForOrder(
                       fullSymbol, tradingAccountId, orderDurationAndFillPolicy, preferredLimitOrderParameters)
                   || _ordPosTrkUtility.IsDurationAndFillPolicyAllowedForOrder(
                       fullSymbol, tradingAccountId, orderDurationAndFillPolicy, preferredStopOrderParameters);
        }

        /// <summary>
        /// Executes action on trading connection status changed event.
        /// </summary>
        public void OnTradingConnectionStatusChanged()
        {
            // Connection status affects only the order-property maps, so the contract-root flags
            // and chosen extended sides are kept.
            replaceOrderProperties();
        }

        /// <summary>
        /// Executes action on trading account changed event.
        /// </summary>
        public void OnTradingAccountChanged()
        {
            // The preferences objects and utility checks depend on the trading account, so every
            // order-property map is rebuilt with the new account id.
            replaceOrderProperties();
            // Short-sale flags also depend on the account's AllowExtendedSide, so they are
            // recomputed for every symbol.
            replaceAvailableShortSaleTaggingFlags();
            // Every chosen extended side is then dropped, including ones the recompute step kept,
            // so each symbol starts from Default on the new account.
            _symbolIdToExtendedOrderSide.Clear();
        }

        /// <summary>
        /// Executes action on trading enablement changed event.
        /// </summary>
        public void OnTradingEnablementChanged()
        {
            replaceOrderProperties();
        }

        /// <summary>
        /// Executes action on trading preferences changed event.
        /// </summary>
        public void OnTradingPreferencesChanged()
        {
            // The order properties are rebuilt so cached preferences and permissions are fetched
            // again.
            replaceOrderProperties();
            // ShowSpeculationType and ShowShortSale are global preferences that decide whether
            // flags are stored at all, so both flag maps are rebuilt too.
            replaceContractRootSettings();
        }

        /// <summary>
        /// Executes action on contract root settings changed event.
        /// </summary>
        public void onContractRootSettingsChanged()
        {
            // Only the flags derived from root settings are rebuilt; fill effects read root
            // settings on each call and need no cache.
            replaceContractRootSettings();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets contract account trading preferences associated with specified symbol ID.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Contract account trading preferences.
        /// </returns>
        private IContractAccountTradingPreferences getTradingPreferences(SymbolId symbolId)
        {
            IContractAccountTradingPreferences preferences;
            // TryGetValue leaves preferences null when the symbol has no entry; that null goes to
            // ExceptionUtility.EnsureNotNull, and every caller that catches relies on this lookup
            // to reach its fallback value.
            _symbolIdToIContractAccountTradingPreferences.TryGetValue(symbolId, out preferences);
            return ExceptionUtility.EnsureNotNull(preferences, "preferences");
        }

        /// <summary>
        /// Gets preferred market order params.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// Returns preferred market order params.
        /// </returns>
        private OrderParameters getPreferredMarketOrderParameters(SymbolId symbolId)
        {
            try
            {
                IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
                // The market preference is read only for IsDurationAvailableForPreferredOrder; no
                // public getter or setter exposes it.
                return new OrderParameters(
                    preferences.PreferredMarketActionOrderType,
                    preferences.PreferredMarketActionExecutionInstruction,
                    preferences.PreferredMarketActionGenericOrderTypeId
                    );
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(e, "[OrderPropertiesManager.getPreferredMarketOrderParameters] Call failed for SymbolId: {0}.",
                          symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[OrderPropertiesManager.getPreferredMarketOrderParameters] Call failed for SymbolId: {0}.",
                          symbolId);
            }

            return new OrderParameters(OrderType.None, ExecuteInstructions.None);
        }

        /// <summary>
        /// Creates IContractAccountTradingPreferences and all map collections.
        /// </summary>
        private void addOrderProperties()
        {
            // Used only after the maps have been cleared, since each per-symbol add uses
            // Dictionary.Add; symbols that fail are logged and left out while the loop goes on.
            foreach (SymbolId symbolID in _symbolManager.GetSymbolIds())
            {
                addOrderProperties(symbolID);
            }
        }

        /// <summary>
        /// Creates IContractAccountTradingPreferences and all map collections with specified symbol id.
        /// </summary>
        private void addOrderProperties(SymbolId symbolId)
        {
            try
            {
                // Symbols where trading is not allowed get no entries, so their getters return
                // empty lists or defaults until the next rebuild.
                if (!_tradingStateManager.IsTradingAllowed(symbolId))
                {
                    return;
                }

                SymbolSpecification symbolSpec = _symbolManager.GetSymbolSpecification(symbolId);
                string fullSymbol = symbolSpec.FullSymbol;
                string tradingPreferenceSymbol = symbolSpec.TradingPreferenceSymbol;
                // The preferences must be stored first, because the limit, stop and mode steps and
                // checkConsistency read them back through getTradingPreferences.
                addContractAccountTradingPreferences(symbolId, tradingPreferenceSymbol);
                // Market, limit and stop lists must exist before the duration step, which reads
                // all three maps with the indexer and would throw KeyNotFoundException for a
                // missing key.
                addAvailableMarketOrderParameters(symbolId, fullSymbol);
                addAvailableLimitOrderParameters(symbolId, fullSymbol);
                addAvailableStopOrderParameters(symbolId, fullSymbol);
                addAvailableOrderDurationAndFillPolicies(symbolId, fullSymbol);
                addAvailableOrderModes(symbolId);
                // The consistency check runs last, because it needs the preferences and may write
                // a corrected duration back through SetPreferredOrderDurationAndFillPolicy.
                checkConsistency(symbolId);
            }
            catch (FxQuoteboardException e)
            {
                Log.Error(e, "[OrderPropertiesManager.addOrderProperties] Call failed for SymbolId: {0}.", symbolId);
                // Removing all six maps for the symbol undoes a partial add, so the symbol ends
                // with either all order-property entries or none.
                removeOrderProperties(symbolId);
            }
            catch (OrdPosTrkException e)
            {
                Log.Error(e, "[OrderPropertiesManager.addOrderProperties] Call failed for SymbolId: {0}.", symbolId);
                removeOrderProperties(symbolId);
            }
        }

        /// <summary>
        /// Checks if order speculation types should be visible in new order dialog.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        private void addAvailableSpeculationTypes(SymbolId symbolId)
        {
            // With the global option off no flag is stored, so GetAvailableOrderSpeculationTypes
            // returns an empty list however the root is configured.
            if (!_tradingPreferencesProvider.GlobalTradingPreferences.ShowSpeculationType)
            {
                return;
            }

            SymbolSpecification symbolSpec = _symbolManager.GetSymbolSpecification(symbolId);
            bool isAvailable = _contractRootSettingsProvider.IsOrderSpeculationTypeRequired(symbolSpec.RootSymbol);
            // Dictionary.Add requires the key to be absent, which holds after RemoveSymbol or the
            // Clear in replaceAvailableSpeculationTypes.
            _symbolIdToOrderSpeculationTypesAvailability.Add(symbolId, isAvailable);
        }

        /// <summary>
        /// Checks if short sale tagging should be visible in new order dialog.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        private void addAvailableShortSaleTagging(SymbolId symbolId)
        {
            if (!_tradingPreferencesProvider.GlobalTradingPreferences.ShowShortSale)
            {
                return;
            }

            // The stored value combines the root setting with the account's AllowExtendedSide
            // through isShortSaleTaggingAllowed.
            _symbolIdToShortSaleTaggingAvailability.Add(symbolId, isShortSaleTaggingAllowed(symbolId));
        }

        /// <summary>
        /// Creates IContractAccountTradingPreferences and adds it to map collection.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <param name="tradingPreferenceSymbol">
        /// Trading settings symbol.
        /// </param>
        private void addContractAccountTradingPreferences(
            SymbolId symbolId, string tradingPreferenceSymbol)
        {
            // Preferences are fetched for the symbol's trading-preference symbol and the account
            // current at this moment, which is why an account change rebuilds this map.
            IContractAccountTradingPreferences preferences =
                _tradingPreferencesProvider.GetContractAccountTradingPreferences(
                    tradingPreferenceSymbol, _tradingStateManager.GetTradingAccountId());
            _symbolIdToIContractAccountTradingPreferences.Add(symbolId, preferences);
        }

        /// <summary>
        /// Adds available market order params to map collection.
        /// </summary>
        private void addAvailableMarketOrderParameters(SymbolId symbolId, string fullSymbol)
        {
            List<OrderParameters> orders = new List<OrderParameters>();
            // The list holds at most one entry, plain Market, and stays empty when the utility
            // does not allow it.
            addOrderParametersIfAvailable(orders, fullSymbol, new OrderParameters(OrderType.Market));
            _symbolIdToAvailableMarketOrderParameters.Add(symbolId, orders);
        }

        /// <summary>
        /// Adds available limit order params to map collection.
        /// </summary>
        private void addAvailableLimitOrderParameters(SymbolId symbolId, string fullSymbol)
        {
            List<OrderParameters> orders = new List<OrderParameters>();

            addOrderParametersIfAvailable(orders, fullSymbol, new OrderParameters(OrderType.Limit));

            // The trailing variant is offered only if the preferences allow trailing limits and
            // the utility also allows that order.
            if (getTradingPreferences(symbolId).IsTrailingLimitOrderAllowed)
            {
                addOrderParametersIfAvailable(
                    orders,
                    fullSymbol,
                    new OrderParameters(OrderType.Limit, ExecuteInstructions.TrailAction)
                    );
            }

            _symbolIdToAvailableLimitOrderParameters.Add(symbolId, orders);
        }

        /// <summary>
        /// Adds available stop order params to map collection.
        /// </summary>
        private void addAvailableStopOrderParameters(SymbolId symbolId, string fullSymbol)
        {
            List<OrderParameters> orders = new List<OrderParameters>();

            // Candidates are tried in a fixed order: plain Stop and StopLimit, trailing pair,
            // quantity-triggered pair, then the pair with both instructions. Example: with both
            // preference flags on and the utility allowing all, the list holds eight entries in
            // that order.
            addOrderParametersIfAvailable(
                orders, fullSymbol,
                new OrderParameters(OrderType.Stop));
            addOrderParametersIfAvailable(
                orders, fullSymbol,
                new OrderParameters(OrderType.StopLimit));

            IContractAccountTradingPreferences preferences = getTradingPreferences(symbolId);
            if (preferences.IsTrailingStopOrderAllowed)
            {
                addOrderParametersIfAvailable(
                    orders, fullSymbol,
                    new OrderParameters(OrderType.Stop, ExecuteInstructions.TrailAction));
                addOrderParametersIfAvailable(
                    orders, fullSymbol,
                    new OrderParameters(OrderType.StopLimit, ExecuteInstructions.TrailAction));
            }

            if (preferences.IsQuantityTriggeredStopOrderAllowed)
            {
                addOrderParametersIfAvailable(
                    orders, fullSymbol,
                    new OrderParameters(OrderType.Stop, ExecuteInstructions.QuantityTriggered));
                addOrderParametersIfAvailable(
                    orders, fullSymbol,
                    new OrderParameters(OrderType.StopLimit, ExecuteInstructions.QuantityTriggered));
            }

            // The combined TrailAction | QuantityTriggered variants are tried only when both
            // preference flags are set, not when just one is.
            if (preferences.IsTrailingStopOrderAllowed && preferences.IsQuantityTriggeredStopOrderAllowed)
            {
                addOrderParametersIfAvailable(
                    orders, fullSymbol,
                    new OrderParameters(
                        OrderType.Stop, ExecuteInstructions.TrailAction | ExecuteInstructions.QuantityTriggered));
                addOrderParametersIfAvailable(
                    orders, fullSymbol,
                    new OrderParameters(
                        OrderType.StopLimit, ExecuteInstructions.TrailAction | ExecuteInstructions.QuantityTriggered));
            }

            _symbolIdToAvailableStopOrderParameters.Add(symbolId, orders);
        }

        /// <summary>
        /// Adds order params to list if order params are allowed.
        /// </summary>
        /// <param name="collectionToAddTo">
        /// Collection.
        /// </param>
        /// <param name="fullSymbol">
        /// Full symbol.
        /// </param>
        /// <param name="orderParameters">
        /// Order params.
        /// </param>
        private void addOrderParametersIfAvailable(
            ICollection<OrderParameters> collectionToAddTo, string fullSymbol, OrderParameters orderParameters)
        {
            // The current trading account id is read on every check, so results always match the
            // account held by the TradingStateManager.
            if (_ordPosTrkUtility.IsOrderAllowed(fullSymbol, _tradingStateManager.GetTradingAccountId(), orderParameters))
            {
                collectionToAddTo.Add(orderParameters);
            }
        }

        /// <summary>
        /// Adds list of available order duration and fill policies to ordered map collection.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <param name="fullSymbol">
        /// Full symbol.
        /// </param>
        private void addAvailableOrderDurationAndFillPolicies(
            SymbolId symbolId, string fullSymbol)
        {
            List<OrderDurationAndFillPolicy> durationsAndFillPolicies = new List<OrderDurationAndFillPolicy>();

            // Use this collection to better performance.
            List<OrderParameters> orderParameterss = new List<OrderParameters>();
            // Market, limit and stop lists are merged into one local list so each policy can be
            // checked against every available order parameter.
            orderParameterss.AddRange(_symbolIdToAvailableMarketOrderParameters[symbolId]);
            orderParameterss.AddRange(_symbolIdToAvailableLimitOrderParameters[symbolId]);
            orderParameterss.AddRange(_symbolIdToAvailableStopOrderParameters[symbolId]);

            foreach (OrderDurationAndFillPolicy durationAndFillPolicy in _fxQuoteboardOrderDurationAndFillPolicies)
            {
                // Where is evaluated lazily, so once the policy is added the Contains test filters
                // out the remaining parameters and each policy is added at most once. Example:
                // Market allows Day and ImmediateOrCancel and Limit allows Day and GoodTillCancel,
                // giving Day, ImmediateOrCancel, GoodTillCancel. The list being enumerated is not
                // the one being changed, so adding here is allowed.
                foreach (OrderParameters orderParameters in orderParameterss.Where(orderParameters =>
                                                                                   !durationsAndFillPolicies.Contains(
                                                                                       durationAndFillPolicy)
                                                                                   &&
                                                                                   _ordPosTrkUtility.IsDurationAndFillPolicyAllowedForOrder(
                                                                                       fullSymbol,
                                                                                       _tradingStateManager
                                                                                           .GetTradingAccountId(),
                                                                                       durationAndFillPolicy,
                                                                                       orderParameters)))
                {
                    durationsAndFillPolicies.Add(durationAndFillPolicy);
                }
            }

            // The list is empty when the symbol has no available order parameters or when none of
            // them allows any policy.
            _symbolIdToAvailableOrderDurationAndFillPolicies.Add(symbolId, durationsAndFillPolicies);
        }

        /// <summary>
        /// Adds available order modes to map collection.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        private void addAvailableOrderModes(SymbolId symbolId)
        {
            // Simple is always first; Bracket is appended only when the preferences allow bracket
            // mode.
            List<OrderMode> orderModes = new List<OrderMode> { OrderMode.Simple };

            if (getTradingPreferences(symbolId)
                .IsBracketModeAllowed)
            {
                orderModes.Add(OrderMode.Bracket);
            }

            _symbolIdToAvailableOrderModes.Add(symbolId, orderModes);
        }

        /// <summary>
        /// Forces to use the default order duration and fill policy if previous one is not allowed anymore.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        private void checkConsistency(SymbolId symbolId)
        {
            // Example: the stored policy is GoodTillCancel but none of the preferred market, limit
            // or stop parameters allows it, so the preference is reset to Day and applied.
            OrderDurationAndFillPolicy orderDurationAndFillPolicy = GetPreferredOrderDurationAndFillPolicy(symbolId);
            if (!IsDurationAvailableForPreferredOrder(symbolId, orderDurationAndFillPolicy))
            {
                // The default itself is not checked against the available list before it is
                // written.
                SetPreferredOrderDurationAndFillPolicy(symbolId, _defaultOrderDurationAndFillPolicy);
            }
        }

        /// <summary>
        /// Removes order params associated with specified symbol id.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        private void removeOrderProperties(SymbolId symbolId)
        {
            // Only the six order-property maps are removed; the contract-root flags and the chosen
            // extended side have their own removal paths.
            _symbolIdToIContractAccountTradingPreferences.Remove(symbolId);
            _symbolIdToAvailableMarketOrderParameters.Remove(symbolId);
            _symbolIdToAvailableLimitOrderParameters.Remove(symbolId);
            _symbolIdToAvailableStopOrderParameters.Remove(symbolId);
            _symbolIdToAvailableOrderDurationAndFillPolicies.Remove(symbolId);
            _symbolIdToAvailableOrderModes.Remove(symbolId);
        }

        /// <summary>
        /// Removes order params.
        /// </summary>
        private void removeOrderProperties()
        {
            // Clears the same six maps as the per-symbol overload, for every symbol at once; the
            // contract-root flags and extended sides are left in place.
            _symbolIdToIContractAccountTradingPreferences.Clear();
            _symbolIdToAvailableMarketOrderParameters.Clear();
            _symbolIdToAvailableLimitOrderParameters.Clear();
            _symbolIdToAvailableStopOrderParameters.Clear();
            _symbolIdToAvailableOrderDurationAndFillPolicies.Clear();
            _symbolIdToAvailableOrderModes.Clear();
        }

        /// <summary>
        /// Adds available speculation types, short sale taggings to map collections.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        private void addContractRootSettings(SymbolId symbolId)
        {
            try
            {
                // If the speculation step succeeds and the short-sale step fails, the catch below
                // removes both flags, so the symbol keeps neither.
                addAvailableSpeculationTypes(symbolId);
                addAvailableShortSaleTagging(symbolId);
            }
            catch (OrdPosTrkException e)
            {
                // Only OrdPosTrkException is caught here, and the symbol's order properties are
                // not touched.
                Log.Error(e, "[OrderPropertiesManager.addContractRootSettings] Call failed for SymbolId: {0}.", symbolId);
                removeContractRootSettings(symbolId);
            }
        }

        /// <summary>
        /// Removes available speculation types, short sale taggings from map collections.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        private void removeContractRootSettings(SymbolId symbolId)
        {
            // Removing a missing key does nothing, so this is also used to undo a partial add.
            _symbolIdToOrderSpeculationTypesAvailability.Remove(symbolId);
            _symbolIdToShortSaleTaggingAvailability.Remove(symbolId);
        }

        /// <summary>
        /// Replaces all order properties.
        /// </summary>
        private void replaceOrderProperties()
        {
            // Clearing first is needed because the add path uses Dictionary.Add; the rebuild uses
            // the symbols the SymbolManager reports now, so symbols no longer listed drop out.
            removeOrderProperties();
            addOrderProperties();
        }

        /// <summary>
        /// Replaces available speculation types.
        /// </summary>
        private void replaceAvailableSpeculationTypes()
        {
            // The map is cleared so each symbol can be added again with the current
            // ShowSpeculationType option and root setting.
            _symbolIdToOrderSpeculationTypesAvailability.Clear();
            foreach (SymbolId symbolId in _symbolManager.GetSymbolIds())
            {
                addAvailableSpeculationTypes(symbolId);
            }
        }

        /// <summary>
        /// Replaces short sale taggings.
        /// </summary>
        private void replaceAvailableShortSaleTaggingFlags()
        {
            _symbolIdToShortSaleTaggingAvailability.Clear();
            foreach (SymbolId symbolId in _symbolManager.GetSymbolIds())
            {
                // After the flag is recomputed, a stored extended side that is no longer allowed
                // is dropped, so GetExtendedOrderSide falls back to Default.
                addAvailableShortSaleTagging(symbolId);
                checkCurrentExtendedOrderSide(symbolId);
            }
        }

        /// <summary>
        /// Replaces contract root settings.
        /// </summary>
        private void replaceContractRootSettings()
        {
            // Both flag maps are rebuilt because both depend on contract-root settings and on
            // global trading preferences.
            replaceAvailableSpeculationTypes();
            replaceAvailableShortSaleTaggingFlags();
        }

        /// <summary>
        /// Checks whether short sale tagging allowed.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        /// <returns>
        /// True, if extended order side selection allowed.
        /// </returns>
        private bool isShortSaleTaggingAllowed(SymbolId symbolId)
        {
            SymbolSpecification symbolSpec = _symbolManager.GetSymbolSpecification(symbolId);
            // Both conditions must hold. Example: the root allows short-sale tagging but the
            // account's AllowExtendedSide is false, so tagging is reported not allowed and only
            // Default can be set.
            bool isAllowed =_contractRootSettingsProvider.IsOrderShortSalesTaggingAllowed(symbolSpec.RootSymbol);
            bool allowExtendedSide = _tradingStateManager.GetTradingAccount()
                .AllowExtendedSide;

            return isAllowed && allowExtendedSide;
        }

        /// <summary>
        /// Resets current extended order side value to default for symbol which does not support short sales tagging.
        /// </summary>
        /// <param name="symbolId">
        /// Symbol ID.
        /// </param>
        private void checkCurrentExtendedOrderSide(SymbolId symbolId)
        {
            // The entry is removed only when the stored side is not Default and tagging is no
            // longer allowed; a Default side needs no entry, because a missing entry reads as
            // Default.
            if (!isShortSaleTaggingAllowed(symbolId)
                && GetExtendedOrderSide(symbolId) != ExtendedOrderSide.Default)
            {
                _symbolIdToExtendedOrderSide.Remove(symbolId);
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// The SymbolManager supplies symbol specifications (root, full and trading-preference
        /// symbols) and the symbol list used by every full rebuild.
        /// </summary>
        private readonly SymbolManager _symbolManager;
        /// <summary>
        /// The TradingStateManager decides whether trading is allowed per symbol and supplies the
        /// current trading account and its id for every permission check.
        /// </summary>
        private readonly TradingStateManager _tradingStateManager;
        private readonly ITradingPreferencesProvider _tradingPreferencesProvider;
        private readonly IContractRootSettingsProvider _contractRootSettingsProvider;
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;
        /// <summary>
        /// A symbol has an entry here only while its order properties are cached; every
        /// preferred-value getter and setter depends on it through getTradingPreferences.
        /// </summary>
        private readonly IDictionary<SymbolId, IContractAccountTradingPreferences>
            _symbolIdToIContractAccountTradingPreferences;
        private readonly IDictionary<SymbolId, IEnumerable<OrderParameters>> _symbolIdToAvailableMarketOrderParameters;
        private readonly IDictionary<SymbolId, IEnumerable<OrderParameters>> _symbolIdToAvailableLimitOrderParameters;
        private readonly IDictionary<SymbolId, IEnumerable<OrderParameters>> _symbolIdToAvailableStopOrderParameters;
        private readonly IDictionary<SymbolId, IEnumerable<OrderDurationAndFillPolicy>>
            _symbolIdToAvailableOrderDurationAndFillPolicies;
        private readonly IDictionary<SymbolId, IEnumerable<OrderMode>> _symbolIdToAvailableOrderModes;
        /// <summary>
        /// A symbol has an entry here only when ShowSpeculationType was on at build time; the value
        /// is whether the root requires a speculation type.
        /// </summary>
        private readonly IDictionary<SymbolId, bool> _symbolIdToOrderSpeculationTypesAvailability;
        /// <summary>
        /// A symbol has an entry here only when ShowShortSale was on at build time; the value is
        /// the result of isShortSaleTaggingAllowed.
        /// </summary>
        private readonly IDictionary<SymbolId, bool> _symbolIdToShortSaleTaggingAvailability;
        /// <summary>
        /// Holds only sides set through SetExtendedOrderSide; a missing key means Default.
        /// </summary>
        private readonly IDictionary<SymbolId, ExtendedOrderSide> _symbolIdToExtendedOrderSide;
        /// <summary>
        /// The master list whose order sets the order of every symbol's available duration and fill
        /// policies.
        /// </summary>
        private static readonly IEnumerable<OrderDurationAndFillPolicy> _fxQuoteboardOrderDurationAndFillPolicies;
        private static readonly OrderDurationAndFillPolicy _defaultOrderDurationAndFillPolicy;

        /// <summary>
        /// Shared static list returned by GetAvailableOrderSpeculationTypes for every symbol whose
        /// speculation-type flag is true.
        /// </summary>
        private static readonly IEnumerable<OrderSpeculationType> _orderSpeculationTypes;
        private static readonly IEnumerable<ExtendedOrderSide> _extendedOrderSides;

        #endregion
    }
}
