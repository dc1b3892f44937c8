/*
 * Lets a host push trading colors, one slot per call, and a control gradient style into a trading
 * preview over COM.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
	[ComVisible(true)]
	[Guid("DF4DE84B-E6AC-41FB-8E14-61FCFE3218EC")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPortfolioMonitorTradingPreviewAx
	{
		void SetTradingColor(GlobalTradingColorAx tradingColorAx, uint colorValue);
		void SetControlGradientStyle(ControlGradientStyleAx controlGradientStyleAx);
	}
}
