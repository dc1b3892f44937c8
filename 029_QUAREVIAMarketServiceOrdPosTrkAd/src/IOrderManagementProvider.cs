/*
 * Order actions for a symbol and account: placing plain or bracket orders with position
 * quantities, modifying, cancelling one order or all of them, and sending an Rfq request.
 * PrepareTradingOnSymbol takes a symbol, an account and an entity id, while
 * CompleteTradingOnSymbol takes only that entity id.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IOrderManagementProvider
    {
        void PrepareTradingOnSymbol(string symbol, AccountId account, int entityId);
        void CompleteTradingOnSymbol(int entityId);
        void PlaceOrder(OrderPlacementData orderPlacementData, IEnumerable<PositionQuantityData> positionQuantityData);
        void PlaceBracketOrder(OrderPlacementData orderPlacementData, IEnumerable<PositionQuantityData> positionQuantityData);
        void ModifyOrder(string symbol, OrderModificationData orderModificationData, IOrderState orderState, IEnumerable<PositionQuantityData> positionQuantityData);
        /// <summary>
        /// A single cancel names both a CancelOrderInstruction and the OrderCancellationInterfaceId
        /// of its source, while CancelAllOrders uses the separate AllOrdersCancellationInterfaceId.
        /// </summary>
        void CancelOrder(IOrderState orderState, CancelOrderInstruction cancelOrderInstruction, OrderCancellationInterfaceId orderCancellationInterfaceId);
        void CancelAllOrders(string symbol, AccountId account, OrderSide orderSide, AllOrdersCancellationInterfaceId allOrdersCancellationInterfaceId);
        void SendRfqRequest(string symbol, AccountId accountId);
    }
}
