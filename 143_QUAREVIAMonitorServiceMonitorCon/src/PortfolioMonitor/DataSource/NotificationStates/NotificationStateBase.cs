/*
 * Base for timed notifications: Tick adds elapsed milliseconds to a running total, and the state
 * stays active until that total passes the maximum duration. Subclasses decide when to draw.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates
{
	internal abstract class NotificationStateBase
	{
		public abstract bool ToDrawNotificationAtCurrentMoment();

		protected NotificationStateBase(NotificationType type, long duration)
		{
			// Zero or negative durations are rejected.
			QUAREVIAUtils.VerifyArgument(duration > 0, "Duration shall be greater then 0.");
			NotificationType = type;
			MaxDuration = duration;
		}

		protected long MaxDuration { get; private set; }
		protected long ElapsedTime { get; private set; }

		public virtual void Tick(long elapsedTime)
		{
			ElapsedTime += elapsedTime;
		}

		public bool IsNotificationActive
		{
			// Inclusive, so a 500 ms state is still active at 500 and ends once the total reaches
			// 501.
			get { return ElapsedTime <= MaxDuration; }
		}

		public NotificationType NotificationType { get; private set; }
	}
}
