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
	} // enum OrderModificationType
} // namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
