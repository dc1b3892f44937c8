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
	} // enum OrderCancellationType

	public enum OrderModificationType
	{
		Undefined,
		PortfolioMonitorDragAndDrop,
		PortfolioMonitorOrderListPopupDragAndDrop,
		PortfolioMonitorOrderListPopupKeyboard,
	} // enum OrderModificationType
} // namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
