using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
	/// <summary>
	/// Numbered from zero in declaration order; Analytics is the default value.
	/// </summary>
	[ComVisible(true)]
	public enum PortfolioMonitorLayoutAx
	{
		Analytics,
		Trading,
		Labels,
		Empty,
		/// <summary>Spreadsheet trader layout; used by 060's TabbedPortfolioMonitorAx.</summary>
		Column,
		/// <summary>Matrix layout, not kept across restore; used by 060's TabbedPortfolioMonitorAx.</summary>
		Matrix,
		/// <summary>Tab layout, Matrix's fallback; used by 060's TabbedPortfolioMonitorAx.</summary>
		Tab,
	}
}
