namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	public enum OrderCancellationType
	{
		/// <summary>
		/// Undefined comes first in both enums, so it is the value when nothing is set.
		/// </summary>
		Undefined,
		PortfolioMonitorDragAndDrop,
		PortfolioMonitorMouseRightClick,
		PortfolioMonitorOrderListPopupDelKey,
		PortfolioMonitorOrderListPopupXButton,
		PortfolioMonitorOrderListPopupDragAndDrop,
		/// <summary>Mapped to a cancellation interface id by 072's TradingSupervisor.</summary>
		CancelTop,
		/// <summary>Mapped to a cancellation interface id by 072's TradingSupervisor.</summary>
		CancelAll,
		/// <summary>Mapped to a cancellation interface id by 072's TradingSupervisor.</summary>
		Cleaning,
		/// <summary>Mapped to a cancellation interface id by 072's TradingSupervisor.</summary>
		ReplaceTop,
		/// <summary>Mapped to a cancellation interface id by 072's TradingSupervisor.</summary>
		ReplaceAll,
		/// <summary>Mapped to a cancellation interface id by 072's TradingSupervisor.</summary>
		CancelPending,
		/// <summary>Used by 143's TradingDragDropHandlerModifyOrder.</summary>
		OneForTrader = 12,
		/// <summary>Used by 143's TradingDragDropHandlerModifyOrder.</summary>
		OneForDistance = 13,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		AllOrders = 14,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		CancelAllOrders = 15,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		CancelAllOrdersOfSameSideOnly = 16,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		None = 17
	} // enum OrderCancellationType

	public enum OrderModificationType
	{
		Undefined,
		PortfolioMonitorDragAndDrop,
		PortfolioMonitorOrderListPopupDragAndDrop,
		PortfolioMonitorOrderListPopupKeyboard,
		/// <summary>Mapped to a modification interface id by 072's TradingSupervisor.</summary>
		ChangePrice,
		/// <summary>Mapped to a modification interface id by 072's TradingSupervisor.</summary>
		ChangeSize,
		/// <summary>Mapped to a modification interface id by 072's TradingSupervisor.</summary>
		ChangeMinDisplayedSize,
		/// <summary>Mapped to a modification interface id by 072's TradingSupervisor.</summary>
		ChangeStopAndLimitPrices,
		/// <summary>Used by 143's TradingDragDropHandlerModifyOrder.</summary>
		PriceAndDelta = 8,
		/// <summary>Used by 143's TradingDragDropHandlerModifyOrder.</summary>
		Price = 9,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		ModifyBothPriceAndSize = 10
	} // enum OrderModificationType
} // namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
