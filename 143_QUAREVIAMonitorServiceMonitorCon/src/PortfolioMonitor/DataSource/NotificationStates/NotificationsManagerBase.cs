/*
 * Holds one notification state per key and advances all of them by the time passed between
 * updates. Each UpdateNotifications reads and restarts its stopwatch, ticks every state with that
 * interval and keeps only states still active. Between updates, callers add, remove and query
 * states by key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates
{
	internal class NotificationsManagerBase<TKey, TValue> : INotificationsManager, IDisposable
		where TValue : NotificationStateBase
	{
		private readonly Stopwatch _periodStopWatch;
		private Dictionary<TKey, TValue> _runningNotifications = new Dictionary<TKey, TValue>();


		internal NotificationsManagerBase()
		{
			_periodStopWatch = new Stopwatch();
			_periodStopWatch.Start();
		}

		public void UpdateNotifications()
		{
			// Reset and restart so each update gets only the time since the previous update, or
			// since construction.
			long elapsedTime = _periodStopWatch.ElapsedMilliseconds;
			_periodStopWatch.Reset();
			_periodStopWatch.Start();

			// Survivors go into a new dictionary because a Dictionary cannot be changed while it
			// is enumerated.
			var activeNotifications = new Dictionary<TKey, TValue>();
			foreach (var notification in _runningNotifications)
			{

				notification.Value.Tick(elapsedTime);
				if (notification.Value.IsNotificationActive)
				{
					activeNotifications.Add(notification.Key, notification.Value);
				}
			}
			_runningNotifications.Clear();
			_runningNotifications = activeNotifications;
		}

		public virtual void Dispose()
		{
			_runningNotifications.Clear();
			_periodStopWatch.Stop();
		}

		public bool HasRunningNotifications
		{
			get { return _runningNotifications.Count > 0; }
		}

		public void AddNotification(TKey key, TValue notificationState)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(key, "key");
			// A duplicate key is logged and then overwritten by the new state.
			if (_runningNotifications.ContainsKey(key))
			{
				Log.Error("[NotificationsManagerBase.AddNotification] Notification with key {0} already exists.", key);
			}
			_runningNotifications[key] = notificationState;
		}

		public void RemoveNotification(TKey key)
		{
			// Removing a key that is not present does nothing.
			_runningNotifications.Remove(key);
		}

		public NotificationType GetNotificationType(TKey key, out TValue state)
		{
			if (_runningNotifications.TryGetValue(key, out state))
			{
				return state.NotificationType;
			}

			// state is left null here by TryGetValue.
			return NotificationType.None;
		}
	}
}
