namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	/// <summary>
	/// Describes the order mouse interaction mode.
	/// </summary>
	public enum ButtonNameMode
	{
		/// <summary>
		/// Normal mode: Buy buttons are used to place market orders.
		/// </summary>
		Normal,

		/// <summary>
		/// Inverted mode: Ask/Sell buttons are used to place market orders.
		/// </summary>
		Inverted,

		/// <summary>
		/// Active Bid mode: Buy buttons are used to place market orders.
		/// Set/cancel bid if it is absent on the Buy buttons.
		/// </summary>
		ActiveBid,

		/// <summary>
		/// Inverted active bid mode: Ask/Sell buttons are used to place market orders.
		/// Set/cancel bid if it is absent on the Ask buttons.
		/// </summary>
		ActiveBidInverted,

		/// <summary>
		/// Active Ask mode: Ask/Sell buttons are used to place market orders.
		/// Set/cancel ask if it is absent on the Bid buttons.
		/// </summary>
		ActiveAsk,

		/// <summary>
		/// Inverted ask mode: Buy buttons are used to place market orders.
		/// Set/cancel ask if it is absent on the Sell button.
		/// </summary>
		ActiveAskInverted,

		/// <summary>
		/// Active Bid mode: Sell buttons are used to place market orders to increase/decrease bid order size.
		/// Set/cancel bid if it is absent on the Buy buttons.
		/// </summary>
		ActiveBidVolume,

		/// <summary>
		/// Inverted active bid mode: Buy buttons are used to place market orders to increase/decrease bid order size.
		/// Set/cancel bid if it is absent on the Sell buttons.
		/// </summary>
		ActiveBidVolumeInverted,

		/// <summary>
		/// Active Ask mode: Buy buttons are used to place market orders to increase/decrease ask order size.
		/// Set/cancel ask if it is absent on the Sell buttons.
		/// </summary>
		ActiveAskVolume,

		/// <summary>
		/// Inverted ask mode: Sell buttons are used to place market orders to increase/decrease ask order size.
		/// Set/cancel ask if it is absent on the Buy buttons.
		/// </summary>
		ActiveAskVolumeInverted,

		/// <summary>Button caption mode read by 072's TradingControlManager (isOrderTypeInverted, default order type).</summary>
		NotInvertedCompleteName,

		/// <summary>Button caption mode read by 072's TradingControlManager (isOrderTypeInverted, default order type).</summary>
		NotInvertedAction,

		/// <summary>Button caption mode read by 072's TradingControlManager (isOrderTypeInverted, default order type).</summary>
		NotInvertedMarketAction,

		/// <summary>Button caption mode read by 072's TradingControlManager (isOrderTypeInverted, default order type).</summary>
		NotInvertedLimitStopAction,

		/// <summary>Button caption mode read by 072's TradingControlManager (isOrderTypeInverted, default order type).</summary>
		NotInvertedLimitStopMarketAction,

		/// <summary>Button caption mode read by 072's TradingControlManager (isOrderTypeInverted, default order type).</summary>
		InvertedCompleteName,

		/// <summary>Button caption mode read by 072's TradingControlManager (isOrderTypeInverted, default order type).</summary>
		InvertedAction,

		/// <summary>Button caption mode read by 072's TradingControlManager (isOrderTypeInverted, default order type).</summary>
		InvertedMarketAction,

		/// <summary>Button caption mode read by 072's TradingControlManager (isOrderTypeInverted, default order type).</summary>
		InvertedLimitStopAction,

		/// <summary>Button caption mode read by 072's TradingControlManager (isOrderTypeInverted, default order type).</summary>
		InvertedLimitStopMarketAction,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		ChartTradeMode = 20,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingSellLimitOrdersDragSourceChartTradeMode = 21,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingSellLimitOrdersDragSourceMode = 22,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingBuyLimitOrdersDragSourceChartTradeMode = 23,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingBuyLimitOrdersDragSourceMode = 24,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingSellStopOrdersDragSourceChartTradeMode = 25,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingSellStopOrdersDragSourceMode = 26,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingBuyStopOrdersDragSourceChartTradeMode = 27,
		/// <summary>Used by 143's TradingDragDropHandlerBase.</summary>
		WorkingBuyStopOrdersDragSourceMode = 28,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		DefaultValues = 29,
		/// <summary>Used by 143's PortfolioMonitorController.</summary>
		DeltaValues = 30
	} // enum ButtonNameMode

	/// <summary>
	/// Values start at 1, so default(DomDepthMode) is 0, which is not a named member. Code that
	/// reads an unset field must handle it.
	/// </summary>
	public enum DomDepthMode
	{
		/// <summary>
		/// ButtonNameMode members have implicit values, so Normal is 0 and is the default.
		/// Inserting a member shifts the number of every member after it.
		/// </summary>
		Truncated = 1,
		Full = 2,

		/// <summary>Depth set by the user; read by 072's OrderNotificationManager.</summary>
		CustomDepth = 3,
		/// <summary>Used by 143's DataSourceRowManager.</summary>
		DomMiddle = 4,
		/// <summary>Used by 143's StackedOrdersController.</summary>
		Collapsed = 5
	}
} // namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
