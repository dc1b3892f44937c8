using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
	/// <summary>
	/// Values follow declaration order from zero, so adding or reordering members changes what COM
	/// clients receive.
	/// </summary>
	[ComVisible(true)]
	public enum ControlGradientStyleAx
	{
		Unknown,
		Flat,
		Gradient,
		Glass,
		/// <summary>Classic button style; used by 060's PortfolioMonitorTradingPreviewPage.</summary>
		None,
		/// <summary>Balanced button style; used by 060's PortfolioMonitorTradingPreviewPage.</summary>
		Frost,
		/// <summary>Subdued button style; used by 060's PortfolioMonitorTradingPreviewPage.</summary>
		Classic,
	}
}
