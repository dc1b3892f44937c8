/*
 * Trading notification that blinks in 300 ms phases, starting hidden.
 */
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using System;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates
{
	internal sealed class BlinkingNotificationState : TradingNotificationStateBase
	{
		private const int SWITCH_PERIOD = 300;

		public BlinkingNotificationState(NotificationType type, long duration, Nullable<OrderSide> fillingSide)
			: base(type, duration, fillingSide)
		{
		}

		public override bool ToDrawNotificationAtCurrentMoment()
		{
			// Drawn on odd phases, e.g. 0 to 299 ms hidden, while 450 ms is phase 1 and drawn.
			return (ElapsedTime / SWITCH_PERIOD) % 2 == 1;
		}
	}
}
