namespace QUAREVIA.Messaging.Service.ClientContract
{
	/// <summary>
	/// Code sends messages out through this interface by calling NewMessage.
	/// </summary>
	public interface IMessagePublisher
	{
		void NewMessage(MessagePriority messagePriority, string messageSubject, string messageBody);
	}
}
