/*
 * Keeps two values for each tracked symbol: an order speculation type, tagged with whether it came
 * from the global default, and an order fill effect. AddSymbol seeds both maps from the trading
 * preferences and the root's contract settings. A symbol must be added before Set calls or
 * map-reading Get calls, because those index the maps directly. When preferences change or an
 * archive is read, entries still flagged as default are re-derived and fill effects that no longer
 * suit the current settings are reset. Getters report None or Auto for inapplicable values without
 * touching what is stored.
 */
using System.Diagnostics;

namespace QUAREVIA.Monitor.Model.TradingSupervisor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
    using QUAREVIA.Monitor.Domain.Data;
    using QUAREVIA.Monitor.Domain.Data.Identifiers;
    using QUAREVIA.Monitor.Model.SymbolSupervisor;
    using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using OrderFillEffect = QUAREVIA.Monitor.Domain.Data.OrderFillEffect;
    using OrderSpeculationType = QUAREVIA.Monitor.Domain.Data.OrderSpeculationType;

    internal sealed class OrderSpeculationTypeManager : IOrderSpeculationTypeManager, IArchiveSerializable, IDisposable
    {
        /// <summary>
        /// Written as the first byte of every archive; Deserialize still accepts versions 0 and 1,
        /// so raising this needs a new deserialize case while keeping the old ones.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 2;

        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly IContractRootSettingsProvider _contractRootSettingsProvider;

        /// <summary>
        /// Not readonly because Dispose sets it to null after unsubscribing; methods that read
        /// preferences must not be called after Dispose.
        /// </summary>
        private ITradingPreferencesProvider _tradingPreferencesProvider;
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;

        /// <summary>
        /// Per symbol: the speculation type plus a flag that stays true while the value came from
        /// the global default; only flagged entries follow preference changes, and user-set values
        /// store false.
        /// </summary>
        private Dictionary<SymbolId, Tuple<OrderSpeculationType, bool>> _orderSpeculationTypeMap;
        /// <summary>
        /// Per-symbol fill effect; replaced when a version 1 or 2 archive is read, while a version
        /// 0 archive leaves this map as it was.
        /// </summary>
        private Dictionary<SymbolId, OrderFillEffect> _orderFillEffectMap;

        public OrderSpeculationTypeManager(ISymbolSupervisor symbolSupervisor, IContractRootSettingsProvider contractRootSettingsProvider,
            ITradingPreferencesProvider tradingPreferencesProvider, IOrdPosTrkUtility ordPosTrkUtility)
        {
            _symbolSupervisor = symbolSupervisor;
            _contractRootSettingsProvider = contractRootSettingsProvider;
            _tradingPreferencesProvider = tradingPreferencesProvider;
            _ordPosTrkUtility = ordPosTrkUtility;
            
            _orderSpeculationTypeMap = new Dictionary<SymbolId, Tuple<OrderSpeculationType, bool>>();
            _orderFillEffectMap = new Dictionary<SymbolId, OrderFillEffect>();
            
            // Keeps default speculation types and fill effects in step with preference changes;
            // Dispose removes this subscription.
            _tradingPreferencesProvider.TradingPreferencesChanged += onTradingPreferencesChanged;
        }

        public void AddSymbol(SymbolId symbolId)
        {
            var defaultSpeculationType = getDefaultOrderSpeculationType();
            // Dictionary.Add throws on a duplicate symbol, so a symbol must be removed before it
            // is added again.
            _orderSpeculationTypeMap.Add(symbolId, defaultSpeculationType);

            var defaultFillEffect = getDefaultOrderFillEffect(symbolId);
            _orderFillEffectMap.Add(symbolId, defaultFillEffect);
        }

        public void RemoveSymbol(SymbolId symbolId)
        {
            // Removing a symbol that was never added changes neither map.
            _orderSpeculationTypeMap.Remove(symbolId);
            _orderFillEffectMap.Remove(symbolId);
        }

        public void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered)
        {
            var specification = _symbolSupervisor.GetSymbolSpecification(symbolId);
            // Does nothing until the specification is resolved, because every check below looks up
            // settings by its root symbol.
            if (specification.ResolveState != ResolveState.Resolved)
            {
                return;
            }

            //Order speculation type might not be applicable for the symbol (e.g. SKEW for BlockTrading)
            if (!isOrderSpeculationTypeRequired(symbolId))
            {
                // Resets to the flagged default rather than None, so later preference changes keep
                // updating it; the getter still reports None while the type is not required.
                _orderSpeculationTypeMap[symbolId] = getDefaultOrderSpeculationType();
            }

            //OrderFillEffect might not be used (e.g. Block Trading symbols)
            //Not enough prerequisites in order to try to adjust the effect (e.g OpenClose type is not known yet)
            //Still set the default effect for the newly entered symbol.
            if (isNewSymbolEntered
                || !isOrderFillEffectApplicable(symbolId)
                || _orderFillEffectMap[symbolId] == OrderFillEffect.Auto && _contractRootSettingsProvider.GetOpenCloseType(specification.RootSymbol) == OpenCloseType.Open
                || _orderFillEffectMap[symbolId] == OrderFillEffect.Net && _tradingPreferencesProvider.GlobalTradingPreferences.IsCombinedNetPositionShown)
            {
                // Reset when a new symbol was entered, when the root's open/close type is None
                // (the default is then Auto), when Auto is stored but the root uses Open, or when
                // Net is stored while combined net position is shown. Example: Net stored, root
                // Open, combined net shown gives CloseOff. Unlike SetOrderFillEffect, this write
                // raises no OrderFillEffectChanged.
                _orderFillEffectMap[symbolId] = getDefaultOrderFillEffect(symbolId);
            }
        }

        public OrderSpeculationType GetOrderSpeculationType(SymbolId symbolId)
        {
            // Answers None without reading the map when the root needs no speculation type, so the
            // stored value survives for later use.
            if (!isOrderSpeculationTypeRequired(symbolId))
            {
                return OrderSpeculationType.None;
            }

            // A symbol that was never added makes this indexer throw.
            return _orderSpeculationTypeMap[symbolId].Item1;
        }

        public void SetOrderSpeculationType(SymbolId symbolId, OrderSpeculationType orderSpeculationType)
        {
            QUAREVIAUtils.VerifyArgument(_orderSpeculationTypeMap.ContainsKey(symbolId), "[OrderSpeculationTypeManager.SetOrderSpeculationType] SymbolId {0} ", symbolId);
            // None is what the getter reports for roots without a speculation type, so it is
            // refused as a user choice.
            QUAREVIAUtils.VerifyArgument(orderSpeculationType != OrderSpeculationType.None, "User provided order speculation type can't be {0}", OrderSpeculationType.None);

            // The false flag marks the value as user-chosen, so preference changes stop
            // overwriting it.
            setOrderSpeculationType(symbolId, new Tuple<OrderSpeculationType, bool>(orderSpeculationType, false));
        }

        public IEnumerable<OrderFillEffect> GetAvailableOrderFillEffectValues(SymbolId symbolId)
        {
            string rootSymbol = _symbolSupervisor.GetSymbolSpecification(symbolId).RootSymbol;
            var positionTrackingType = _contractRootSettingsProvider.GetPositionTrackingType(rootSymbol);
            var openCloseType = _contractRootSettingsProvider.GetOpenCloseType(rootSymbol);
            // The value handed on is the preference itself, so it is true when the
            // combined net position is shown.
            var isCombinedNetPositionShown = _tradingPreferencesProvider.GlobalTradingPreferences.IsCombinedNetPositionShown;

            // The options depend on the root's position tracking and open/close type plus the
            // combined-net preference. The values are converted to the Monitor enum and
            // materialized into a list, so enumerating the result does not query again.
            return _ordPosTrkUtility.GetAvailableOrderFillEffectValues(positionTrackingType, openCloseType, isCombinedNetPositionShown)
                .Select(OrdersUtility.Convert)
                .ToList();
        }

        public OrderFillEffect GetOrderFillEffect(SymbolId symbolId)
        {
            // Returns Auto when the root's open/close type is None, leaving the stored value
            // untouched.
            if (!isOrderFillEffectApplicable(symbolId))
            {
                return OrderFillEffect.Auto;
            }

            return _orderFillEffectMap[symbolId];
        }

        public void SetOrderFillEffect(SymbolId symbolId, OrderFillEffect fillEffect)
        {
            QUAREVIAUtils.VerifyArgument(_orderFillEffectMap.ContainsKey(symbolId), "[OrderSpeculationTypeManager.SetOrderFillEffect] SymbolId {0} ", symbolId);

            // Setting the current value does nothing and raises no event; adjustOrderFillEffect
            // goes through this method, so its resets are announced.
            if (_orderFillEffectMap[symbolId] == fillEffect)
            {
                return;
            }

            _orderFillEffectMap[symbolId] = fillEffect;
            EventsHelper.InvokeEventHandler(OrderFillEffectChanged, this, new DataEventArgs<SymbolId>(symbolId));
        }

        public void SetContractRootSettingsReceived()
        {
            // Only raises the event; no state records that settings arrived.
            EventsHelper.InvokeEventHandler(ContractRootSettingsReceived, this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> ContractRootSettingsReceived;
        public event EventHandler<DataEventArgs<SymbolId>> OrderSpeculationTypeChanged;

        public void Dispose()
        {
            // A second call finds the provider null and does nothing.
            if (_tradingPreferencesProvider != null)
            {
                _tradingPreferencesProvider.TradingPreferencesChanged -= onTradingPreferencesChanged;
                _tradingPreferencesProvider = null;
            }
        }

        public event EventHandler<DataEventArgs<SymbolId>> OrderFillEffectChanged;

        /// <summary>
        /// Layout: version byte, then the speculation map (int type and bool default flag per
        /// entry), then the fill-effect map (int per entry); keys are written by WriteMap.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[OrderSpeculationTypeManager.Serialize] Started. Version {0}.", SERIALIZATION_VERSION); 
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);

            Log.Debug("[OrderSpeculationTypeManager.Serialize] Finished.");
        }

        public void Deserialize(IBitReader archive)
        {
            Log.Info("[OrderSpeculationTypeManager.Deserialize] Started.");

            // The leading byte selects the reader; an unknown version is reported through Verify
            // and nothing further is read.
            byte version = archive.ReadByte();
            switch (version)
            {
                case 0:
                    deserializeVersion0(archive);
                    break;
                case 1:
                    deserializeVersion1(archive);
                    break;
                case 2:
                    deserializeVersion2(archive);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
                    break;
            }

            Log.Info("[OrderSpeculationTypeManager.Deserialize] Finished. Version {0}.", version);
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            archive.WriteMap(serializeSpeculationType, _orderSpeculationTypeMap);
            archive.WriteMap((writer, fillEffect) => writer.WriteInt32(Convert.ToInt32(fillEffect)), _orderFillEffectMap);
        }

        /// <summary>
        /// Version 0 held only the speculation map, so the fill-effect map keeps whatever it held
        /// before.
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            _orderSpeculationTypeMap = archive.ReadMap(deserializeSpeculationTypeVersion0And1);
        }

        private void deserializeVersion1(IBitReader archive)
        {
            // Every entry comes back flagged as user-chosen, so no speculation default adjustment
            // is needed here.
            deserializeVersion0(archive);
            _orderFillEffectMap = archive.ReadMap(reader => (OrderFillEffect)reader.ReadInt32());
            adjustOrderFillEffect();
        }

        private void deserializeVersion2(IBitReader archive)
        {
            _orderSpeculationTypeMap = archive.ReadMap(deserializeSpeculationType);
            _orderFillEffectMap = archive.ReadMap(reader => (OrderFillEffect)reader.ReadInt32());
            // Preferences may differ from those at save time, so flagged defaults are re-derived
            // and unsuitable fill effects reset; both steps can raise change events.
            adjustDefaultOrderSpeculationType();
            adjustOrderFillEffect();
        }

        private void serializeSpeculationType(IBitWriter archive, Tuple<OrderSpeculationType, bool> speculationType)
        {
            archive.WriteInt32(Convert.ToInt32(speculationType.Item1));
            archive.WriteBool(speculationType.Item2);
        }

        private Tuple<OrderSpeculationType, bool> deserializeSpeculationTypeVersion0And1(IBitReader archive)
        {
            // These archives carried no default flag, so values are treated as user-chosen and
            // will not follow preference changes.
            return new Tuple<OrderSpeculationType, bool>(
                (OrderSpeculationType)archive.ReadInt32(), false);
        }

        private Tuple<OrderSpeculationType, bool> deserializeSpeculationType(IBitReader archive)
        {
            var speculationType = (OrderSpeculationType)archive.ReadInt32();
            var isDefaultValue = archive.ReadBool();
            return new Tuple<OrderSpeculationType, bool>(speculationType, isDefaultValue);
        }

        private bool isOrderSpeculationTypeRequired(SymbolId symbolId)
        {
            SymbolSpecification specification = _symbolSupervisor.GetSymbolSpecification(symbolId);
            return _contractRootSettingsProvider.IsOrderSpeculationTypeRequired(specification.RootSymbol);
        }

        private bool isOrderFillEffectApplicable(SymbolId symbolId)
        {
            string rootSymbol = _symbolSupervisor.GetSymbolSpecification(symbolId).RootSymbol;
            // A fill effect applies only when the root's open/close type is something other than
            // None.
            return _contractRootSettingsProvider.GetOpenCloseType(rootSymbol) != OpenCloseType.None;
        }

        private void onTradingPreferencesChanged(object sender, EventArgs e)
        {
            adjustDefaultOrderSpeculationType();
            adjustOrderFillEffect();
        }

        private void adjustDefaultOrderSpeculationType()
        {
            // Keys are copied first so the loop is not affected by the assignments
            // setOrderSpeculationType makes into this dictionary.
            foreach (var symbolId in _orderSpeculationTypeMap.Keys.ToList())
            {
                if (_orderSpeculationTypeMap[symbolId].Item2)
                {
                    var defaultSpeculationType = getDefaultOrderSpeculationType();
                    setOrderSpeculationType(symbolId, defaultSpeculationType);
                }
            }
        }

        private void adjustOrderFillEffect()
        {
            // Symbols to reset are collected into a list before SetOrderFillEffect writes into the
            // map being filtered. Net is reset while combined net is shown and Auto is reset when
            // the root is Open; other values stay. Example: Auto on an Open root with combined net
            // shown becomes CloseOff and raises OrderFillEffectChanged.
            foreach (var symbolId in _orderFillEffectMap.Where(effect =>
            {
                if (!isOrderFillEffectApplicable(effect.Key))
                {
                    return false;
                }

                if (effect.Value == OrderFillEffect.Net)
                {
                    return _tradingPreferencesProvider.GlobalTradingPreferences.IsCombinedNetPositionShown;
                }

                if (effect.Value == OrderFillEffect.Auto)
                {
                    string rootSymbol = _symbolSupervisor.GetSymbolSpecification(effect.Key).RootSymbol;
                    return _contractRootSettingsProvider.GetOpenCloseType(rootSymbol) == OpenCloseType.Open;
                }

                return false;
            }).Select(effect => effect.Key).ToList())
            {
                SetOrderFillEffect(symbolId, getDefaultOrderFillEffect(symbolId));
            }
        }

        private Tuple<OrderSpeculationType, bool> getDefaultOrderSpeculationType()
        {
            // Read on every call and flagged true, so the entry keeps tracking preference changes
            // until a user sets a value.
            var defaultSpeculationType = _tradingPreferencesProvider.GlobalTradingPreferences.DefaultSpeculationType;
            return new Tuple<OrderSpeculationType, bool>(OrdersUtility.Convert(defaultSpeculationType), true);
        }

        private OrderFillEffect getDefaultOrderFillEffect(SymbolId symbolId)
        {
            string rootSymbol = _symbolSupervisor.GetSymbolSpecification(symbolId).RootSymbol;
            // Non-Open roots get Auto; Open roots get CloseOff when combined net is shown,
            // otherwise Net. Each result fails the filter in adjustOrderFillEffect under the same
            // settings, so a reset value is not reset again.
            if (_contractRootSettingsProvider.GetOpenCloseType(rootSymbol) != OpenCloseType.Open)
            {
                return OrderFillEffect.Auto;
            }

            return _tradingPreferencesProvider.GlobalTradingPreferences.IsCombinedNetPositionShown
                ? OrderFillEffect.CloseOff
                : OrderFillEffect.Net;
        }

        private void setOrderSpeculationType(SymbolId symbolId, Tuple<OrderSpeculationType, bool> orderSpeculationType)
        {
            // When only the default flag changes, the flag is stored without raising a change event.
            // A user choice equal to the current default is therefore no longer flagged as default.
            if (_orderSpeculationTypeMap[symbolId].Item1 == orderSpeculationType.Item1)
            {
                _orderSpeculationTypeMap[symbolId] = orderSpeculationType;
                return;
            }

            _orderSpeculationTypeMap[symbolId] = orderSpeculationType;
            // The map is written before the event fires, so handlers see the new type.
            EventsHelper.InvokeEventHandler(OrderSpeculationTypeChanged, this, new DataEventArgs<SymbolId>(symbolId));
        }
    }
}
