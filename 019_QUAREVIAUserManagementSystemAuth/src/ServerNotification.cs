/*
 * Serializable notification record carrying a NotificationType, a target rom number, an ordinal, a
 * time and an arbitrary data payload. The constructors fill in only the ordinal, only the time, or
 * the target, ordinal and time together. Type and Data are set afterward through properties, so a
 * Type never assigned reads as LanInserted, the zero value.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
	[Serializable()]
	public class ServerNotification
	{
		public ServerNotification()
		{
		}

		public ServerNotification(DateTime notificationTime)
		{
            _notificationTime = notificationTime;
		}

		public ServerNotification(long ordinal)
		{
            _ordinal = ordinal;
		}

		public ServerNotification(uint targetRomNumber, long ordinal, DateTime notificationTime)
		{
            _targetRomNumber = targetRomNumber;			
            _ordinal = ordinal;
			_notificationTime = notificationTime;
		}

		private long _ordinal;
		private NotificationType _type;
        private uint _targetRomNumber;
		/// <summary>
		/// Left unset by the chosen constructor, this stays DateTime.MinValue.
		/// </summary>
		private DateTime _notificationTime;
		private object _data;

		public NotificationType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public object Data
		{
			get { return _data; }
			// String payloads are interned, so equal strings across many notifications share one
			// instance; other values, and null, are stored as given.
			set { _data = value is string? string.Intern((string)value): value; }
		}

		public uint TargetRomNumber
		{
			get { return _targetRomNumber; }
			set { _targetRomNumber = value; }
		}

		public DateTime NotificationTime
		{
			get { return _notificationTime; }
			set { _notificationTime = value; }
		}

        public long Ordinal
		{
            get { return _ordinal; }
            set { _ordinal = value; }
		}
	}
}
