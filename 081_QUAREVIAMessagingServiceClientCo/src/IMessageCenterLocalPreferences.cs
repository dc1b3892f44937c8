using System;

namespace QUAREVIA.Messaging.Service.ClientContract
{
	/// <summary>
	/// The setters change an instance in place; Clone gives a copy to change instead.
	/// </summary>
	public interface IMessageCenterLocalPreferences : ICloneable
	{
		bool ShowQUAREVIALogs { get; set; }
		bool ShowQUAREVIAMessages { get; set; }
		int NotificationTimeout { get; set; }
		bool ArchiveMessagesOnExit { get; set; }
		bool DeleteAllConfirmation { get; set; }
	}
}
