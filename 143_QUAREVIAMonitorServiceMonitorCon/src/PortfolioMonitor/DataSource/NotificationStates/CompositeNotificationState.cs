/*
 * Trading notification that blinks for half its duration and then shows a steady highlight for the
 * rest, handing drawing to whichever inner state is current.
 */
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates
{
	internal sealed class CompositeNotificationState : TradingNotificationStateBase
	{
		private TradingNotificationStateBase _currentState;

		public CompositeNotificationState(NotificationType type, long duration, OrderSide fillingSide)
			: base(type, duration, fillingSide)
		{
			// A duration of 1 halves to 0, which the base constructor rejects.
			_currentState = new BlinkingNotificationState(type, duration / 2, fillingSide);
		}

		public override void Tick(long elapsedTime)
		{
			_currentState.Tick(elapsedTime);

			// ElapsedTime is read before base.Tick adds this tick, so with duration 1000 and ticks
			// of 450 then 150 the highlight gets 1000 - 450 = 550; the new state is first ticked
			// on the next call.
			if (!_currentState.IsNotificationActive && (ElapsedTime < MaxDuration))
			{
				_currentState = new HighlightNotificationState(NotificationType, MaxDuration - ElapsedTime, Side);
			}

			base.Tick(elapsedTime);
		}

		public override bool ToDrawNotificationAtCurrentMoment()
		{
			return _currentState.ToDrawNotificationAtCurrentMoment();
		}
	}
}
