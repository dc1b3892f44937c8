/*
 * Declares the COM contract a host uses to set up and drive a portfolio monitor: register a
 * callback, apply an init context or layout, add symbols, labels, trading entities and portfolios,
 * and query or toggle watch list and column state.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
	[ComVisible(true)]
	[Guid("24F3CE85-B8C0-468F-BC52-971394F31990")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPortfolioMonitorAx
	{
		void SetCallback(IPortfolioMonitorAxCallback callback);
		void ResetCallback();
		void SetInitContext(PortfolioMonitorAxInitContext initContext);
		void SetLayout(PortfolioMonitorLayoutAx layout);
		void AddSymbol(string symbol);
		void AddSymbols(string[] symbols);
		void AddLabels(string[] labelNames);
		/// <summary>
		/// Trading entity types travel as plain ints.
		/// </summary>
		void AddTradingEntities(int[] tradingEntityTypes);
		void AddPortfolio(string portfolioName);
		void CenterPrices();
		void ToggleWatchList(bool open);
		bool IsWatchListClosed();
		void SetWorkingOrdersForAllAccountsMode(bool workingOrdersForAllAccountsMode);
		bool GetWorkingOrdersForAllAccountsMode();
		bool HasTradingColumns();
		bool HasChartColumns();
		void OpenColumnManager();
	}
}
