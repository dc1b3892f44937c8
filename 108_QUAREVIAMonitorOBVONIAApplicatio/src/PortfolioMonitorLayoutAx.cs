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
	}
}
