using System;

namespace QUAREVIA.Messaging.Service.ClientContract
{
	public interface IMessageCenterMessage
	{
		Guid Id { get; }
		Guid LinkedId { get; }	
		DateTime ReceivedAt { get; }
		DateTime? ExpireAt { get; }
		string Body { get; }
		string Subject { get; }	
		/// <summary>
		/// IsRead is the only settable member; every other property is read-only.
		/// </summary>
		bool IsRead { get; set; }
		MessagePriority Priority { get; }
		string Category { get; }
	}
}
