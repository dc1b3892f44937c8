/*
 * The abstract base for every message type in the protocol. Recipient, sender, text and id must be
 * non-null whether set through the full constructor or the setters, and text is cut to 35000
 * characters. The shorter constructors fill in an empty sender, the current UTC time and a new
 * Guid id before reaching the full one; Time and ThreadId are stored without checks.
 */
using System;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	[Serializable]
	public abstract class Message
	{
		public const int MAX_MESSAGE_LENGTH = 35000;
		public static readonly string PEER_AVAILABLE_STATUS = "Available";
		public static readonly string PEER_UNAVAILABLE_STATUS = "Unavailable";

		private string _from;
		private string _to;
		private string _text;
		private DateTime _time;
		private string _id;
		private string _threadId = string.Empty; //stores the RequestId

		/// <summary>
		/// Leaves every field except ThreadId null, since nothing is validated on this path.
		/// </summary>
		public Message() { } 

		/// <summary>
		/// The chain adds an empty sender, then the current UTC time, then a Guid string as id.
		/// </summary>
		public Message(string to, string text) 
			: this(to, string.Empty, text) 
		{ }
		public Message(string to, string from, string text) 
			: this(to, from, text, DateTime.UtcNow) 
		{ }

		public Message(string to, string from, string text, DateTime time) 
	 		: this(to, from, text, Guid.NewGuid().ToString(), time) 
		{ }

		public Message(string to, string from, string text, string messageId, DateTime time)
		{
			if (to == null)
				throw new ArgumentNullException("to");
			if (from == null)
				throw new ArgumentNullException("from");
			if (text == null)
				throw new ArgumentNullException("text");
			if (messageId == null)
				throw new ArgumentNullException("id");

			_to = to;
			_from = from;
			// A 40000-character text keeps its first 35000 characters. This assigns the field
			// directly, so a subclass override of Text does not apply here.
			_text = text.Length <= MAX_MESSAGE_LENGTH ? text : text.Substring(0, MAX_MESSAGE_LENGTH);
			_time = time;
			_id = messageId;
		}

		public string From
		{
			get { return _from; }
			set 
			{
				if (value == null)
					throw new ArgumentNullException("value");
				_from = value;
			}
		}

		public string To
		{
			get { return _to; }
			set	
			{
				if (value == null)
					throw new ArgumentNullException("value");
				_to = value;
			}
		}

		public virtual string Text
		{
			get { return _text; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				// Virtual so that subclasses can tighten the limit; ClientRequest cuts to 300
				// before reaching this check.
				_text = value.Length <= MAX_MESSAGE_LENGTH ? value : value.Substring(0, MAX_MESSAGE_LENGTH);
			}
		}

		public DateTime Time
		{
			get { return _time; }
			set { _time = value; }
		}

		public virtual string Id
		{
			get { return _id; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				_id = value;
			}
		}

		public string ThreadId
		{
			get { return _threadId; }
			set { _threadId = value; }
		}
	}
}
