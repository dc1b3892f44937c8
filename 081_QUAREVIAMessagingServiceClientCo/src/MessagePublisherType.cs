namespace QUAREVIA.Messaging.Service.ClientContract
{
	public enum MessagePublisherType
	{
		/// <summary>
		/// Because SystemLog is zero, it is the default value of an unset field.
		/// </summary>
		SystemLog = 0,
	}
}
