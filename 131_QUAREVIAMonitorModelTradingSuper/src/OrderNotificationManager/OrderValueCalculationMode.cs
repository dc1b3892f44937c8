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
	}
}
