/*
 * Receives order status notifications from the order event provider and passes them on as lists of
 * pairs, each an order state with its update kind. Instances come only from Create, which builds
 * the consumer and then calls the base Initialize. Run installs, on the provider it is given, a
 * query filter built from the stored filter data. Each notification converts every status in the
 * batch and raises OrdersStatusUpdated once. Any failure is logged and not thrown.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal sealed class OrderStatusConsumer : OrderEventConsumerBase
    {
        private readonly OrderFilterData _orderFilterData;
        private readonly AccountProvider _accountProvider;
        private readonly IAstiEnablementsProvider _astiEnablementsProvider;

        /// <summary>
        /// Raised once per notification with the whole converted batch, including an empty list
        /// when the batch holds no statuses.
        /// </summary>
        public EventHandler<DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>>>
            OrdersStatusUpdated;

        public static OrderStatusConsumer Create(
            IOptProviderAccessor accessor,
            AccountProvider accountProvider,
            IAstiEnablementsProvider astiEnablementsProvider,
            OrderFilterData orderFilterData)
        {
            var result = new OrderStatusConsumer(accessor, accountProvider, astiEnablementsProvider, orderFilterData);
            // The constructor is private, so Initialize has always run before a caller gets the
            // instance.
            result.Initialize();
            return result;
        }

        public override void NotifyOrderStatusUpdate(int i_vintage, IOMOrderStatusRetriever orderStatusRetriever)
        {
            // Conversion and handler errors are both caught here and only logged, so the notifying
            // caller sees no exception and that batch is dropped.
            try
            {
                var ordersStatus = convertToOrdersStatus(orderStatusRetriever);
                OrdersStatusUpdated.SafeInvoke(this, new DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>>(ordersStatus));
            }
            catch (Exception exc)
            {
                Log.Error(exc, "[OrderStatusConsumer] Failed to update orders status.");
            }
        }

        /// <summary>
        /// Leg status updates are ignored by this consumer.
        /// </summary>
        public override void UpdateLegOrderStatus(int i_vintage, ref COMOrderUID orderGuid, IOMSynthStrategyOrderData strategyOrderData, IOMOrderStatus orderStatus) //-V2012
        {
        }

        public override void UpdateOrderStatistics(int i_vintage, ref OrderCountStatistics orderCounts)
        {
            // This consumer handles only status notifications; a statistics callback is logged as
            // an error and otherwise ignored.
            Log.Error("[OrderStatusConsumer] Unexpected UpdateOrderStatistics method call.");
        }

        private OrderStatusConsumer(
            IOptProviderAccessor accessor,
            AccountProvider accountProvider,
            IAstiEnablementsProvider astiEnablementsProvider,
            OrderFilterData orderFilterData)
            : base(accessor)
        {
            _accountProvider = accountProvider.EnsureArgumentNotNull(nameof(accountProvider));
            _orderFilterData = orderFilterData.EnsureArgumentNotNull(nameof(orderFilterData));
            _astiEnablementsProvider = astiEnablementsProvider.EnsureArgumentNotNull(nameof(astiEnablementsProvider));
        }

        protected override void Run(IOMFactory omFactory, IOrderEventProvider provider)
        {
            // The filter is built from the stored filter data together with the account and
            // enablement providers, then handed to the provider.
            var filter = OrdPosTrkUtil.CreateQueryOrdersFilter(omFactory, _accountProvider, _astiEnablementsProvider, _orderFilterData);
            provider.SetFilter(filter, false, 0);
        }

        private static IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>> convertToOrdersStatus(IOMOrderStatusRetriever orderStatusRetriever)
        {
            IList<TypedPair<IOrderState, OrderStatusUpdate>> result = new List<TypedPair<IOrderState, OrderStatusUpdate>>();
            var statuses = orderStatusRetriever.RetrieveOrderStatuses();
            var statusCount = statuses.GetCount();
            // Pairs keep the retriever's order: a count of 3 turns items 0, 1 and 2 into three
            // pairs in that order, and a count of 0 returns an empty list.
            for (uint i = 0; i < statusCount; i++)
            {
                // Reset on each pass, because GetItem writes the update kind through the ref
                // argument next to the status it returns.
                EOrderStatusUpdate updateType = default(EOrderStatusUpdate);
                var orderState = OrdPosTrkUtil.Convert(statuses.GetItem(i, ref updateType));
                var statusUpdate = OrdPosTrkUtil.Convert(updateType);
                result.Add(new TypedPair<IOrderState, OrderStatusUpdate>(orderState, statusUpdate));
            }

            return result;
        }
    }
}
