using System;
using System.Collections.Generic;

using QUAREVIA.IM.Domain.Data.Protocol;

namespace QUAREVIA.IM.Domain.Data
{
	/// <summary>
	/// A message one user sends to several contacts at once, as a headline to each of them.
	/// </summary>
	[Serializable]
	public sealed class BroadcastMessage : Message
	{
		private readonly List<Contact> _recipients = new List<Contact>();

		public BroadcastMessage( string to, string from, string text, string messageId )
			: base( to, from, text, messageId, DateTime.UtcNow )
		{
		}

		/// <summary>
		/// The contacts the message goes to; empty for a received message.
		/// </summary>
		public List<Contact> Recipients
		{
			get { return _recipients; }
		}
	}
}
