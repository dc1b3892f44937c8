/*
 * Keeps place-in-queue outputs for each pair of symbol and DOM side (bid or ask) and sizes them to
 * the symbol's DOM depth. The base class owns TradingOutputsMap, where each pair maps to a
 * dictionary keyed by distance from 0 through the DOM depth inclusive. AddNewOutputs fills that
 * range, and SynchronizeOutputsCount grows or trims it when the depth changes. Availability is the
 * enablement flag ANDed with the ShowOrderPlaceInQueue preference, and a change in it calls
 * UpdateAllOutputsState. A change of mode is pushed into every existing output, and new outputs
 * start in the current mode.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Service.ComponentsContract.Enablements;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue
{
    internal sealed class OrderPlaceInQueueManager : TradingManagerBase<ISubscribableValueOutput>, IOrderPlaceInQueueManager
    {
        /// <summary>
        /// Written after the base class data by Serialize and checked by Deserialize; no fields of
        /// this class follow it.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        #region Private members

        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
        private readonly IOrderPlaceInQueueByPriceProvider _orderPlaceInQueueByPriceProvider;
        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly IDomDepthManager _domDepthManager;
        private readonly IPriceCalculatorManager _priceCalculatorManager;
        private readonly ITradingPreferencesProvider _tradingPreferencesProvider;
        /// <summary>
        /// Set only by OnEnablementChanged, so it stays false until that method runs.
        /// </summary>
        private bool _isOrderPlaceInQueueEnabled;
        /// <summary>
        /// Cached AND of the enablement flag and the ShowOrderPlaceInQueue preference. It gates
        /// AreTradingOutputsEnabled and is compared against to detect changes.
        /// </summary>
        private bool _isOrderPlaceInQueueAvailable;
        /// <summary>
        /// Mode handed to each new output; setOrderPlaceInQueueMode copies it into the existing
        /// ones.
        /// </summary>
        private OrderPlaceInQueueMode _orderPlaceInQueueMode;
        private readonly IScaleProvider _scaleProvider;
        private readonly IEnablementProvider _enablementProvider;

        #endregion Private members

        public OrderPlaceInQueueManager(ITradingEnablementsHolder tradingEnablementsHolder,
                                        ISymbolSupervisor symbolSupervisor,
                                        IDomDepthManager domDepthManager,
                                        IPriceCalculatorManager priceCalculatorManager,
                                        IOrderPlaceInQueueByPriceProvider orderPlaceInQueueByPriceProvider,
                                        ITradingPreferencesProvider tradingPreferencesProvider,
                                        IScaleProvider scaleProvider,
                                        IEnablementProvider enablementProvider)
            : base(tradingEnablementsHolder, symbolSupervisor)
        {
            _tradingEnablementsHolder = tradingEnablementsHolder;
            _symbolSupervisor = symbolSupervisor;
            _domDepthManager = domDepthManager;
            _priceCalculatorManager = priceCalculatorManager;
            _orderPlaceInQueueByPriceProvider = orderPlaceInQueueByPriceProvider;
            _tradingPreferencesProvider = tradingPreferencesProvider;
            _scaleProvider = scaleProvider;
            _enablementProvider = enablementProvider;

            // Reads the initial mode from the preferences. Availability stays false here because
            // the enablement flag has not been read yet, so no UpdateAllOutputsState call is made.
            OnTradingPreferencesChanged();
        }

        protected override void AddNewOutputs(SymbolId symbolId, TradingEntityId tradingEntityId)
        {
            // Duplicate pairs fail the Verify check below rather than replacing their outputs.
            var key = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);
            QUAREVIAUtils.Verify(!TradingOutputsMap.ContainsKey(key), "Output already exists for specified symbol: {0} and trading entity id: {1}", symbolId, tradingEntityId);

            TradingOutputsMap.Add(key, new Dictionary<int, ISubscribableValueOutput>());

            int domDepth = _domDepthManager.GetDomDepth(symbolId);
            var entityType = TradingEntityIdToTypeMap[tradingEntityId];
            // Creates outputs for distances 0 through domDepth inclusive, which is domDepth + 1
            // entries; for example a depth of 5 gives keys 0..5. An entity type other than DomBid
            // or DomAsk throws in getPriceType.
            addOutputsTo(TradingOutputsMap[key], 0, domDepth, symbolId, entityType);
        }

        protected override bool AreTradingOutputsEnabled()
        {
            // All four conditions must hold: trading on, a valid account, a live connection and
            // the feature available.
            return _tradingEnablementsHolder.IsTradingEnabled
                   && _tradingEnablementsHolder.AccountId.IsValid()
                   && _tradingEnablementsHolder.IsConnectionEstablished
                   && _isOrderPlaceInQueueAvailable;
        }

        public override void Serialize(IBitWriter archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            // Base state first, then the version byte; Deserialize reads them in the same order.
            base.Serialize(archive);
            archive.WriteByte(SERIALIZATION_VERSION);
            //nothing to serialize
        }

        public override void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            base.Deserialize(archive);
            byte serializationVersion = archive.ReadByte();
            Log.Info("[OrderPlaceInQueueManager.Deserialize] Started. Version: {0}.", serializationVersion);
            if (serializationVersion != SERIALIZATION_VERSION)
            {
                // Any version other than 0 fails verification instead of being read.
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", serializationVersion, GetType());
            }
            //nothing to deserialize
            Log.Info("[OrderPlaceInQueueManager.Deserialize] Finished.");
        }

        #region IOrderPlaceInQueueManager methods

        public void SynchronizeOutputsCount(SymbolId symbolId)
        {
            // Does nothing while outputs are disabled or the symbol is not enabled, so no output
            // for it is created or removed then.
            if (!AreTradingOutputsEnabled() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
                return;

            int domDepth = _domDepthManager.GetDomDepth(symbolId);
            foreach (var tradingEntityId in TradingEntityIdToTypeMap.Keys)
            {
                var tradingEntityType = TradingEntityIdToTypeMap[tradingEntityId];
                var key = new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId);
                var outputDictionary = TradingOutputsMap[key];
                // Keys run from 0 without gaps, so Count - 1 is the highest distance present.
                int outputValueLastIndex = outputDictionary.Count - 1;
                if (domDepth > outputValueLastIndex)
                {
                    // Depth grew. Example: 6 outputs (last index 5) and a new depth of 8 add
                    // distances 6, 7 and 8.
                    addOutputsTo(outputDictionary, outputValueLastIndex + 1, domDepth, symbolId, tradingEntityType);
                }
                else if (domDepth < outputValueLastIndex)
                {
                    // Depth shrank. Example: last index 5 and a new depth of 3 remove distances 4
                    // and 5; an equal depth changes nothing.
                    removeOutputs(outputDictionary, domDepth + 1, outputValueLastIndex);
                }
            }
        }

        #endregion IOrderPlaceInQueueManager methods

        #region ITradingManager methods

        public void OnEnablementChanged()
        {
            // The enablement flag is read only here; availability is then recomputed with the
            // current preference.
            _isOrderPlaceInQueueEnabled = _enablementProvider.IsOrderPlaceInQueueEnabled();

            setOrderPlaceInQueueAvailability();
        }

        /// <summary>
        /// Availability depends on the preference as well as the enablement flag, so it is
        /// recomputed along with the mode.
        /// </summary>
        public void OnTradingPreferencesChanged()
        {
            setOrderPlaceInQueueAvailability();
            setOrderPlaceInQueueMode();
        }

        #endregion ITradingManager methods

        #region Private methods

        private void setOrderPlaceInQueueAvailability()
        {
            bool orderPlaceInQueueAvailable = _isOrderPlaceInQueueEnabled &&
                                              _tradingPreferencesProvider.GlobalTradingPreferences.ShowOrderPlaceInQueue;
            // Only a real change calls UpdateAllOutputsState, so repeated notifications with the
            // same result cost nothing.
            if (_isOrderPlaceInQueueAvailable == orderPlaceInQueueAvailable)
                return;

            _isOrderPlaceInQueueAvailable = orderPlaceInQueueAvailable;
            UpdateAllOutputsState();
        }

        private void setOrderPlaceInQueueMode()
        {
            // Maps the preference value to the OrderPlaceInQueueMode enum through
            // OrdersUtility.Convert.
            OrderPlaceInQueueMode orderPlaceInQueueMode = OrdersUtility.Convert(_tradingPreferencesProvider.GlobalTradingPreferences.OrderPlaceInQueueMode);
            if (_orderPlaceInQueueMode == orderPlaceInQueueMode)
                return;

            _orderPlaceInQueueMode = orderPlaceInQueueMode;

            // Outputs created by createOutput are OrderPlaceInQueueOutput, so the cast holds for
            // them. Each output recalculates itself only if its own mode differs.
            foreach (var outputDictionary in TradingOutputsMap.Values)
            {
                foreach (var valueOutput in outputDictionary.Values)
                {
                    ((OrderPlaceInQueueOutput) valueOutput).SetOrderPlaceInQueueMode(orderPlaceInQueueMode);
                }
            }
        }

        /// <summary>
        /// Adds one output per distance from domDepthFrom through domDepthTo inclusive. A distance
        /// that is already present makes Add throw, so callers pass only new distances.
        /// </summary>
        private void addOutputsTo(IDictionary<int, ISubscribableValueOutput> outputDictionary, int domDepthFrom, int domDepthTo, SymbolId symbolId, TradingEntityType entityType)
        {
            var symbolSpec = _symbolSupervisor.GetSymbolSpecification(symbolId);
            // Resolved once per call, so an invalid entity type throws before any output is added.
            var priceType = getPriceType(entityType);

            for (int distance = domDepthFrom; distance <= domDepthTo; distance++)
            {
                outputDictionary.Add(distance, createOutput(priceType, symbolId, symbolSpec, distance, domDepthTo));
            }
        }

        #region Create data source for OrderPlaceInQueue

        private ISubscribableValueOutput createOutput(PriceType priceType, SymbolId symbolId, SymbolSpecification symbolSpec, int distance, int domDepth)
        {
            var contractPriceCalculator = _priceCalculatorManager.GetContractPriceCalculator(symbolId, priceType);

            // Limits the orders to open orders of the current account on this symbol. The two null
            // arguments leave those filter fields unset.
            var orderFilterData = new OrderFilterData(AccountCollection.FromAccount(_tradingEnablementsHolder.AccountId),
                                                      symbolSpec.FullSymbol,
                                                      null,
                                                      null,
                                                      OrderStatusFilter.Open);

            // Each output is given the mode current at creation; later changes reach it through
            // SetOrderPlaceInQueueMode.
            return new OrderPlaceInQueueOutput(_orderPlaceInQueueByPriceProvider,
                                               contractPriceCalculator,
                                               symbolSpec,
                                               _tradingEnablementsHolder.AccountId,
                                               distance,
                                               orderFilterData,
                                               _orderPlaceInQueueMode,
                                               _scaleProvider);
        }

        #endregion Create data source for OrderPlaceInQueue

        /// <summary>
        /// A bid-side DOM entity reads bid prices and an ask-side one reads ask prices. Any other
        /// type is logged and thrown.
        /// </summary>
        private static PriceType getPriceType(TradingEntityType tradingEntityType)
        {
            switch (tradingEntityType)
            {
                case TradingEntityType.DomBid:
                    return PriceType.Bid;

                case TradingEntityType.DomAsk:
                    return PriceType.Ask;

                default:
                    throw ExceptionUtils.CreateAndLog("OrderPlaceInQueueManager", "getPriceType", "Invalid trading entity type: {0}.", tradingEntityType);
            }
        }

        /// <summary>
        /// Removes distances domDepthFrom through domDepthTo inclusive. Distances that are missing
        /// are skipped by Remove.
        /// </summary>
        private static void removeOutputs(IDictionary<int, ISubscribableValueOutput> outputDictionary, int domDepthFrom, int domDepthTo)
        {
            for (int depth = domDepthFrom; depth <= domDepthTo; depth++)
            {
                outputDictionary.Remove(depth);
            }
        }

        #endregion Private methods
    }
}
