namespace QUAREVIA.Messaging.Service.ClientContract
{
	public enum MessagePriority
	{
		/// <summary>
		/// The explicit values make numeric comparison rank Urgent above Normal above Low.
		/// </summary>
		Low = 0,
		Normal = 1,
		Urgent = 2
	}
}
