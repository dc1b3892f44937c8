namespace QUAREVIA.Market.UI.AccessoriesContract
{
	/// <summary>
	/// Interface to provide set of methods that define third party module interactions with module's lower layer level functionality
	/// </summary>
	/// <remarks>
	/// Implementation of this interface should launch new / show existing UI for specific elements
	/// </remarks>
	public interface IViewLauncher
	{
		/// <summary>
		/// Launch Orders And Positions View
		/// </summary>
		/// <param name="symbol">whether symbol to be used or not, an empty string can used instead of actual symbol</param>
		void LaunchOrdersAndPositionsView(string symbol);

		/// <summary>
		/// Launch Preferred Tri View
		/// </summary>
		/// <param name="zallaBexDocumentId">source quarevia ic document id</param>
		void LaunchPreferredTriView(long zallaBexDocumentId);

		/// <summary>
		/// Launch Order Info
		/// </summary>
		/// <param name="accountId">account id</param>
		/// <param name="gatewayOrderId">gateway order id</param>
		void LaunchOrderInfoView(Domain.Data.AccountId accountId, string gatewayOrderId);

		/// <summary>
		/// Launch Order Desk View
		/// </summary>
		/// <param name="symbol">whether symbol to be used or not, an empty string can used instead of actual symbol</param>
		void LaunchOrderDeskView(string symbol);

		/// <summary>
		/// Launch Intraday Chart View
		/// </summary>
		/// <param name="sourceZallaBexDocumentId">source quarevia ic document id</param>
		void LaunchIntradayChartView(long sourceZallaBexDocumentId);

		/// <summary>
		/// Launch Historical Chart view
		/// </summary>
		/// <param name="sourceZallaBexDocumentId">source quarevia ic document id</param>
		void LaunchHistoricalChartView(long sourceZallaBexDocumentId);

		/// <summary>
		/// Launch Time And Sales View
		/// </summary>
		/// <param name="sourceZallaBexDocumentId">source quarevia ic document id</param>
		void LaunchTimeAndSalesView(long sourceZallaBexDocumentId);

		/// <summary>
		/// Launch Snap Quote View
		/// </summary>
		/// <param name="sourceZallaBexDocumentId">source quarevia ic document id</param>
		void LaunchSnapQuoteView(long sourceZallaBexDocumentId);

		/// <summary>
		/// Launch Options View
		/// </summary>
		/// <param name="sourceZallaBexDocumentId">source quarevia ic document id</param>
		void LaunchOptionsView(long sourceZallaBexDocumentId);

		/// <summary>
		/// Launch Detailed DOM View
		/// </summary>
		/// <param name="sourceZallaBexDocumentId">source quarevia ic document id</param>
		/// <returns>IDetailedDomView</returns>
		IDetailedDomView LaunchDetailedDomView(long sourceZallaBexDocumentId);

		/// <summary>
		/// Activates or launches view which is set to be shown on double-click of order / positions and account entities in WorkSpace: determines whether double-click open behavior is set to other ic documents those should be activated and all parameters are valid or launch default view
		/// </summary>
		/// <param name="sourceZallaBexDocumentId">source quarevia ic document id</param>
		/// <param name="symbol"> Optional param to be used to pass the symbol that triggered a double click.</param>
		void ActivateOrLaunchDefaultDoubleClickView(long sourceZallaBexDocumentId, string symbol);
	}
}
