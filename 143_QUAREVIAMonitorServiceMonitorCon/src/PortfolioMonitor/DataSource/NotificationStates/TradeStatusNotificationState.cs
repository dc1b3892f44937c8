/*
 * Recently-traded notification whose duration is int.MaxValue ms, about 24.8 days of elapsed time,
 * so it lasts until removed in practice; it blinks in 300 ms phases, starting drawn.
 */
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates
{
	internal sealed class TradeStatusNotificationState : NotificationStateBase
	{
		private const int NOTIFICATION_INTERVAL = 300;

		public TradeStatusNotificationState()
			: base(NotificationType.RecentlyTraded, int.MaxValue)
		{

		}

		public override bool ToDrawNotificationAtCurrentMoment()
		{
			return (ElapsedTime / NOTIFICATION_INTERVAL) % 2 == 0;
		}
	}
}
