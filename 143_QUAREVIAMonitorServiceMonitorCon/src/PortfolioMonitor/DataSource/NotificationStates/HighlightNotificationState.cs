/*
 * Trading notification drawn at every moment of its duration, giving a steady highlight; it still
 * ends through the base timing.
 */
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using System;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates
{
	internal sealed class HighlightNotificationState : TradingNotificationStateBase
	{
		public HighlightNotificationState(NotificationType type, long duration, Nullable<OrderSide> fillingSide)
			: base(type, duration, fillingSide)
		{
		}

		public override bool ToDrawNotificationAtCurrentMoment()
		{
			return true;
		}
	}
}
