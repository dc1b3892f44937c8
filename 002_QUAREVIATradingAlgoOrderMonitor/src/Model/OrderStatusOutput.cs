/*
 * Exposes an order's status. The raw value is the contract status translated into a private enum
 * with its own numbering. The displayed text comes from the order graphics service, which is given
 * the unwrapped order state. The translation folds Working into InOrderBook. It throws for any
 * status it does not list, so a new contract status must be added to both the switch and the
 * private enum.
 */
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using System;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    internal sealed class OrderStatusOutput : OrderValueOutputBase<Enum>
    {
        public OrderStatusOutput(IOrderGraphics orderGraphics, IOrderState orderState)
        {
            _orderGraphics = orderGraphics;

            Update(orderState);
        }

        /// <summary>
        /// Raw value goes through convertOrderStatus, so any exception from it propagates out of
        /// GetValue.
        /// </summary>
        protected override Enum GetValue(IOrderState orderState) => convertOrderStatus(orderState.Status);

        protected override string GetFormattedValue(IOrderState orderState)
            => _orderGraphics.GetOrderStatusText(OrderProviderFactory.Unwrap(orderState));

        /// <summary>
        /// Maps each listed contract status to the local value of the same name. The one exception
        /// is Working, which is merged into InOrderBook.
        /// </summary>
        private OrderStatus convertOrderStatus(Market.Service.OrdPosTrkAdapterContract.OrderStatus orderStatus)
        {
            switch (orderStatus)
            {
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.Unknown:
                    return OrderStatus.Unknown;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.InClient:
                    return OrderStatus.InClient;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.InTransit:
                    return OrderStatus.InTransit;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.RejectedByGateway:
                    return OrderStatus.RejectedByGateway;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.InOrderBook:
                // Working and InOrderBook produce the same raw value, so the raw field cannot tell
                // them apart. The text still comes from the graphics service.
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.Working:
                    return OrderStatus.InOrderBook;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.InTransitTimeout:
                    return OrderStatus.InTransitTimeout;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.RejectedByFcm:
                    return OrderStatus.RejectedByFcm;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.Expired:
                    return OrderStatus.Expired;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.InCancel:
                    return OrderStatus.InCancel;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.InModify:
                    return OrderStatus.InModify;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.InActivate:
                    return OrderStatus.InActivate;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.Cancelled:
                    return OrderStatus.Cancelled;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.Filled:
                    return OrderStatus.Filled;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.Parked:
                    return OrderStatus.Parked;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.Disconnected:
                    return OrderStatus.Disconnected;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.Contingent:
                    return OrderStatus.Contingent;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.Busted:
                    return OrderStatus.Busted;
                case Market.Service.OrdPosTrkAdapterContract.OrderStatus.ActiveAt:
                    return OrderStatus.ActiveAt;
            }

            // Any contract value not matched above throws instead of mapping to Unknown.
            throw ExceptionUtility.Create("Unknown order status: {0}.", orderStatus);
        }

        /// <summary>
        /// The numbering mixes two ranges. Most statuses use small numbers. RejectedByGateway,
        /// RejectedByFcm, InCancel, Cancelled, Filled and InOrderBook use values from 1000 up.
        /// Ordering comparisons on the raw value follow these numbers, not declaration order.
        /// </summary>
        private enum OrderStatus
        {
            Unknown = 0,
            InClient = 1,
            InTransit = 2,

            RejectedByGateway = 1000,
            InOrderBook = 1006,

            InTransitTimeout = 5,

            RejectedByFcm = 1001,
            Expired = 7,

            InCancel = 1002,
            InModify = 9,
            InActivate = 10,

            Cancelled = 1003,
            Filled = 1005,

            Parked = 13,
            Disconnected = 14,
            Contingent = 15,
            Busted = 16,
            ActiveAt = 17
        }

        private readonly IOrderGraphics _orderGraphics;
    }
}
