/*
 * Lets the monitor call back into its host over COM, to read the global recalculation settings and
 * report selection, context and dialog requests.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
	[ComVisible(true)]
	[Guid("B55B1CBD-00BF-4834-AF0A-B991B2135716")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IMonitorAxCallback
	{
		RecalculationInfoAx GetGlobalRecalculationInfo();
		void OnColumnSelectionChanged();
		void VisualParametersContextChanged(bool isVisualParametersContextSelected);
		void ShowPortfolioDialog();
	}
}
