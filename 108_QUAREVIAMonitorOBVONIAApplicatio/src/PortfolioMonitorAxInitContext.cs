/*
 * Carries a portfolio monitor's starting layout and option context id across COM; both fields are
 * readonly, so only the constructor sets them.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
	[ComVisible(true)]
	public struct PortfolioMonitorAxInitContext
	{
        public PortfolioMonitorAxInitContext(PortfolioMonitorLayoutAx layout, Guid monitorOptionContextId)
        {
            Layout = layout;
            MonitorOptionContextId = monitorOptionContextId;
        }

		public readonly PortfolioMonitorLayoutAx Layout;
        public readonly Guid MonitorOptionContextId;
	}
}
