/*
 * Lets a portfolio monitor tell its host about watch list, column and working-order mode changes,
 * and ask it to center all monitors' prices or open option preferences.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
	[ComVisible(true)]
	[Guid("174E0CB0-FEDF-4A8F-A236-F45E0E03C630")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPortfolioMonitorAxCallback
	{
		void OnWatchListStateChanged();
		void OnHasTradingColumnsChanged();
		void OnHasChartColumnsChanged();
		void CenterPricesInAllMonitors();
		void OpenOptionPreferencesDialog();
		void OnWorkingOrdersForAllAccountsModeChanged();
	}
}
