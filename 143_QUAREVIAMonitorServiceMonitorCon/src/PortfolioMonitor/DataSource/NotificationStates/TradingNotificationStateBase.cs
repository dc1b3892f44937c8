/*
 * Base for trading notifications that adds, to the timed state, the order side of the fill, which
 * may be null and is fixed at construction.
 */
using System;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates
{
	internal abstract class TradingNotificationStateBase : NotificationStateBase
	{
		protected TradingNotificationStateBase(NotificationType type, long duration, Nullable<OrderSide> fillingSide)
			: base(type, duration)
		{
			Side = fillingSide;
		}

		public Nullable<OrderSide> Side { get; private set; }
	}
}
