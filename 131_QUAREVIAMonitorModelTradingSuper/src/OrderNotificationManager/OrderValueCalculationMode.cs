namespace QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager
{
	/// <summary>
	/// Orders properties representation for subscription.
	/// Filters will be applied correspodingly for concrete subscription.
	/// </summary>
	public enum OrderValueCalculationMode
	{
		/// <summary>
		/// No filters will be applied, all orders will be notified.
		/// </summary>
		Normal = 1,

		/// <summary>
		/// IsTrackingCursor filter will be applied to all orders.
		/// </summary>
		Summation = 2,

		/// <summary>
		/// OutOfViewMiddlePrice filter will be applied to all orders.
		/// </summary>
		OutOfView = 3,

		/// <summary>
		/// OutOfViewMiddlePrice and forward orders will be applied to all orders.
		/// </summary>
		InsideMarket = 4,

		/// <summary>
		/// Used by 072's OrderNotificationManager.
		/// </summary>
		NearestOutput = 5,

		/// <summary>
		/// Used by 072's OrderNotificationManager.
		/// </summary>
		NearestOutOfView = 6,

		/// <summary>
		/// Used by 072's OrderNotificationManager.
		/// </summary>
		InfiniteDepth = 7,

		/// <summary>
		/// Used by 072's OrderNotificationManager.
		/// </summary>
		OutputCustomPrice = 8,

		/// <summary>
		/// Used by 072's OrderFilterFactory.
		/// </summary>
		TotalWorkingOrdersSizeAtPriceLadder = 9,

		/// <summary>
		/// Used by 072's OrderFilterFactory.
		/// </summary>
		TotalWorkingOrdersSizeCalculatedWithinDistanceFromCursor = 10,

		/// <summary>
		/// Used by 072's OrderFilterFactory.
		/// </summary>
		NearestOutOfViewWorkingOrder = 11,

		/// <summary>
		/// Used by 072's OrderFilterFactory.
		/// </summary>
		InsideMarketWorkingOrders = 12,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		All = 13
	}
}
