/*
 * Republishes account-level order counts from the ORILib order event provider as
 * AccountOrderStatisticsData. Create constructs the consumer and calls the base Initialize. Run
 * hands the provider a query filter built from the account provider, the IAstiEnablementsProvider
 * and the order filter data. UpdateOrderStatistics converts each incoming count set and raises
 * AccountOrderStatisticsUpdated, while per-order status callbacks are only logged.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal sealed class AccountStatisticsConsumer : OrderEventConsumerBase
    {
        private readonly OrderFilterData _orderFilterData;
        private readonly AccountProvider _accountProvider;
        private readonly IAstiEnablementsProvider _astiEnablementsProvider;

        /// <summary>
        /// A public delegate field rather than an event; AccountStatisticsObserver attaches and
        /// detaches its handler through it with += and -=.
        /// </summary>
        public EventHandler<DataEventArgs<AccountOrderStatisticsData>> AccountOrderStatisticsUpdated;

        private AccountStatisticsConsumer(IOptProviderAccessor accessor,
                                          AccountProvider accountProvider,
                                          IAstiEnablementsProvider astiEnablementsProvider,
                                          OrderFilterData orderFilterData)
            : base(accessor)
        {
            _accountProvider = accountProvider.EnsureArgumentNotNull("accountProvider");
            _orderFilterData = orderFilterData.EnsureArgumentNotNull("orderFilterData");
            _astiEnablementsProvider = astiEnablementsProvider.EnsureArgumentNotNull("astiEnablementsProvider");
        }

        public static AccountStatisticsConsumer Create(
            IOptProviderAccessor accessor,
            AccountProvider accountProvider,
            IAstiEnablementsProvider astiEnablementsProvider,
            OrderFilterData orderFilterData)
        {
            var instance = new AccountStatisticsConsumer(accessor, accountProvider, astiEnablementsProvider, orderFilterData);
            // The base Initialize is called before the instance is returned, so callers never
            // receive a consumer that skipped it.
            instance.Initialize();
            return instance;
        }

        public override void NotifyOrderStatusUpdate(Int32 i_vintage,
                                                     IOMOrderStatusRetriever orderStatusRetriever)
        {
            // Order status pushes are logged as errors and otherwise dropped; this consumer
            // republishes only statistics.
            Log.Error("[AccountStatisticsConsumer] Unexpected NotifyOrderStatusUpdate method call.");
        }

        public override void UpdateLegOrderStatus(int i_vintage,
                                                  ref COMOrderUID orderGuid,
                                                  IOMSynthStrategyOrderData strategyOrderData,
                                                  IOMOrderStatus orderStatus)
        {
            // Leg status updates are dropped in the same way as order status pushes.
            Log.Error("[AccountStatisticsConsumer] Unexpected UpdateLegOrderStatus method call.");
        }

        public override void UpdateOrderStatistics(Int32 i_vintage,
                                                   ref OrderCountStatistics orderCounts)
        {
            try
            {
                // Exceptions from the conversion or from listeners are logged and not rethrown, so
                // they do not propagate back out of this callback.
                var statistics = convertToAccountOrderStatisticsData(orderCounts);

                AccountOrderStatisticsUpdated.SafeInvoke(this, new DataEventArgs<AccountOrderStatisticsData>(statistics));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[AccountStatisticsObserver] Failed to update order statistics.");
            }
        }

        /// <summary>
        /// Receives the OM factory and event provider as parameters, and passes the provider a
        /// filter built from this consumer's account provider, IAstiEnablementsProvider and filter
        /// data.
        /// </summary>
        protected override void Run(IOMFactory omFactory, IOrderEventProvider provider)
        {
            var ordersFilter = OrdPosTrkUtil.CreateQueryOrdersFilter(omFactory, _accountProvider, _astiEnablementsProvider, _orderFilterData);
            provider.SetFilter(ordersFilter, true, 0);
        }

        private static AccountOrderStatisticsData convertToAccountOrderStatisticsData(OrderCountStatistics orderCounts)
        {
            // The values are copied in this order: buy and sell working lots, buy and sell filled
            // lots, then hang lots.
            return new AccountOrderStatisticsData(
                orderCounts.BuyWorkingLots,
                orderCounts.SellWorkingLots,
                orderCounts.BuyFilledLots,
                orderCounts.SellFilledLots,
                orderCounts.HangLots);
        }
    }
}
