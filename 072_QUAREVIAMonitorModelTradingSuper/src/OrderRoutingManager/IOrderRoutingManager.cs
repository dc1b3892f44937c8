/*
 * Declares the order routing contract: placing market and default orders, getting a default
 * order's placement data without placing it, building sweep-limit order info, modifying and
 * cancelling existing orders, and tracking per-symbol trading readiness. Symbol lifecycle, output
 * count synchronization, and enablement, column and account changes are forwarded to it as with
 * the other managers.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;
using OrderSpeculationType = QUAREVIA.Monitor.Domain.Data.OrderSpeculationType;
using OrderFillEffect = QUAREVIA.Monitor.Domain.Data.OrderFillEffect;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderRoutingManager
{
    internal interface IOrderRoutingManager : IDisposable
    {
        /// <summary>
        /// The pair holds a symbol id and a bool readiness flag; IsReadyForTrading gives the same
        /// information on demand per symbol.
        /// </summary>
        event EventHandler<DataEventArgs<TypedPair<SymbolId, bool>>> ReadyForTrading;

        /// <summary>
        /// Takes the same arguments as PlaceDefaultOrder but returns the placement data.
        /// </summary>
        OrderPlacementData GetOrderPlacementData(SymbolId symbolId, PlaceDefaultOrderInfo orderInfo, int distance, OrderSpeculationType orderSpeculationType, OrderFillEffect orderFillEffect);

        void PlaceMarketOrder(SymbolId symbolId, OrderSide orderSide, decimal orderSize, OrderSpeculationType orderSpeculationType, OrderFillEffect orderFillEffect);

        void PlaceDefaultOrder(SymbolId symbolId, PlaceDefaultOrderInfo orderInfo, int distance, OrderSpeculationType orderSpeculationType, OrderFillEffect orderFillEffect);

        /// <summary>
        /// Its result has the type PlaceDefaultOrderInfo, so it can be passed to PlaceDefaultOrder
        /// or GetOrderPlacementData with the same symbol and distance.
        /// </summary>
        PlaceDefaultOrderInfo GetSweepLimitPlaceDefaultOrderInfo(PriceType priceType, OrderSide orderSide, SymbolId symbolId, int distance);

        void ModifyOrder(SymbolId symbolId, IOrderState orderState, double? newPrice, decimal? newSize, OrderModificationInterfaceId orderModificationInterfaceId);

        void CancelOrder(SymbolId symbolId, IOrderState orderState, OrderCancellationInterfaceId orderCancellationInterfaceId);

        void OnTradingEnablementChanged();

        void OnHasTradingColumnsChanged();

        void OnAccountChanged();

        void AddSymbol(SymbolId symbolId);

        void RemoveSymbol(SymbolId symbolId);

        void ReplaceSymbol(SymbolId symbolId);

        void SynchronizeOutputsCount(SymbolId symbolId);

        bool IsReadyForTrading(SymbolId symbolId);
    }
}
