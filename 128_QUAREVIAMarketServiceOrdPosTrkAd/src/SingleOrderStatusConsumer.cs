/*
 * Watches one order's status through an order event provider and re-raises each update as an
 * IOrderState event. Create pulls the underlying OM status out of the given order state, builds
 * the consumer and calls the base Initialize. Run builds a query filter for that order's account
 * and order ID and sets it on the provider. Each notification must carry exactly one status, which
 * is converted and raised through OrderStatusUpdated. Conversion or handler failures are logged
 * instead of thrown, so subscribers simply get no event for that notification.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	internal sealed class SingleOrderStatusConsumer : OrderEventConsumerBase
	{
		private readonly IOMOrderStatus _omOrderStatus;

		public EventHandler<DataEventArgs<IOrderState>> OrderStatusUpdated;

		private SingleOrderStatusConsumer(IOptProviderAccessor accessor, IOMOrderStatus omOrderStatus) : base(accessor)
		{
			_omOrderStatus = QUAREVIAUtils.EnsureArgumentNotNull(omOrderStatus, "omOrderStatus");
		}

		public static SingleOrderStatusConsumer Create(IOptProviderAccessor accessor, IOrderState orderState)
		{
			try
			{
				// Only an ArgumentNullException from construction or Initialize, such as a null OM
				// status, is wrapped through CreateException. Other exceptions, including an
				// InvalidCastException when the state is not an OrderState, propagate unchanged.
				SingleOrderStatusConsumer singleOrderStatusConsumer = new SingleOrderStatusConsumer(accessor, ((OrderState)orderState).OmOrderStatus);
				singleOrderStatusConsumer.Initialize();
				return singleOrderStatusConsumer;
			}
			catch (ArgumentNullException ex)
			{
				throw OrdPosTrkUtil.CreateException(ex, "[SingleOrderStatusConsumer.Create] Failed.");
			}
		}

		public override void NotifyOrderStatusUpdate(int i_vintage, IOMOrderStatusRetriever orderStatusRetriever)
		{
			try
			{
				// convertToOrderStatus throws unless exactly one status arrived. The catch below
				// logs that, so no event is raised and the notifier never sees the exception.
				IOrderState args = convertToOrderStatus(orderStatusRetriever);
				EventsHelper.SafeInvoke(this.OrderStatusUpdated, this, new DataEventArgs<IOrderState>(args));
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[SingleOrderStatusConsumer.NotifyOrderStatusUpdate] Failed.");
			}
		}

		/// <summary>
		/// Leg status updates of strategy orders are ignored by this consumer.
		/// </summary>
		public override void UpdateLegOrderStatus(int i_vintage, ref COMOrderUID orderGuid, IOMSynthStrategyOrderData strategyOrderData, IOMOrderStatus orderStatus)
		{
		}

		public override void UpdateOrderStatistics(int i_vintage, ref OrderCountStatistics orderCounts)
		{
			Log.Error("[SingleOrderStatusConsumer] Unexpected UpdateOrderStatistics method call.");
		}

		protected override void Run(IOMFactory omFactory, IOrderEventProvider provider)
		{
			// The filter narrows the provider's events to the single order captured at creation.
			// The remaining arguments are passed as given.
			IOMQueryOrdersFilter filter = createQueryOrderFilter(omFactory, _omOrderStatus);
			provider.SetFilter(filter, false, 0);
		}

		private static IOrderState convertToOrderStatus(IOMOrderStatusRetriever orderStatusRetriever)
		{
			// Example: a count of 1 converts item 0; a count of 0 throws the "no status update"
			// error; a count of 2 throws "Unexpected status updates count: 2." The update kind
			// written into updateType is discarded.
			IOMOrderStatusCollection statuses = orderStatusRetriever.RetrieveOrderStatuses();
			uint count = statuses.GetCount();
			EOrderStatusUpdate updateType = default(EOrderStatusUpdate);
			if (count == 1)
			{
				return OrdPosTrkUtil.Convert(statuses.GetItem(0u, ref updateType));
			}
			if (count == 0)
			{
				throw OrdPosTrkUtil.CreateException("There is no status update, but update method was called.");
			}
			throw OrdPosTrkUtil.CreateException($"Unexpected status updates count: {count}.");
		}

		private static IOMQueryOrdersFilter createQueryOrderFilter(IOMFactory omFactory, IOMOrderStatus omOrderStatus)
		{
			// The factory picks the object to create by the interface GUID. VerifyNotNull stops a
			// null result before any filter field is assigned.
			Guid filterGuid = typeof(IOMQueryOrdersFilter).GUID;
			IOMQueryOrdersFilter filter = (IOMQueryOrdersFilter)omFactory.Create(ref filterGuid);
			QUAREVIAUtils.VerifyNotNull(filter, "filter");
			// Both the placing account and the order ID are set, so only this one order matches
			// the filter.
			filter.accounts = OrdPosTrkUtil.CreateAccountList(omFactory, omOrderStatus.PlaceOrder.Account);
			filter.OrderID = omOrderStatus.OrderID;
			return filter;
		}
	}
}
