using System;

using QUAREVIA.IM.Domain.Data.Protocol;

namespace QUAREVIA.IM.Domain.Data
{
	/// <summary>
	/// A chat message between two users. It travels as the body of a chat packet and, whole, as the
	/// packet's rich text in its XML form.
	/// </summary>
	[Serializable]
	public sealed class ChatMessage : Message
	{
		/// <summary>
		/// For the XML serializer, which reads the message back from a packet's rich text.
		/// </summary>
		public ChatMessage()
		{
		}

		public ChatMessage( string to, string from, string text, string messageId )
			: base( to, from, text, messageId, DateTime.UtcNow )
		{
		}
	}
}
