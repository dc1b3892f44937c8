namespace QUAREVIA.Messaging.Service.ClientContract
{
	public interface IMessagePublisherContainer
	{
		/// <summary>
		/// Publishers are keyed by MessagePublisherType, where SystemLog is the only defined value.
		/// </summary>
		void AddPublisher(MessagePublisherType publisherType, IMessagePublisher publisher);
	}
}
