namespace QUAREVIA.Messaging.Service.ClientContract
{
	/// <summary>
	/// Message providers are registered with the center through this interface.
	/// </summary>
	public interface IMessageCenter
	{
        void AddProvider(IMessageProvider provider);
    }
}
