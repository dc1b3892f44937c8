using System;
using System.Collections.Generic;
using QUAREVIA.Messaging.Service.ClientContract.Events;

namespace QUAREVIA.Messaging.Service.ClientContract
{
	public interface IMessageProvider
	{
		string Name { get; }
		
		List<string> GetCategories();
		
		/// <summary>
		/// Raised once per incoming message; MessageEventArgs ensures Message is non-null.
		/// </summary>
		event EventHandler<MessageEventArgs> MessageArrived;
	}
}
