/*
 * Column notification that blinks in 500 ms phases, drawn in the first phase, and keeps the column
 * it belongs to.
 */
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates
{
	internal sealed class BlinkingColumnNotificationState : NotificationStateBase
	{
		private const int SWITCH_PERIOD = 500;

		public BlinkingColumnNotificationState(NotificationType type, long duration, IPortfolioMonitorColumn column)
			: base(type, duration)
		{
			Column = column;
		}

		public IPortfolioMonitorColumn Column { get; private set; }

		public override bool ToDrawNotificationAtCurrentMoment()
		{
			// Integer division gives the phase, e.g. 700 ms is phase 1, not drawn, and 1200 ms is
			// phase 2, drawn.
			return (ElapsedTime / SWITCH_PERIOD) % 2 == 0;
		}
	}
}
