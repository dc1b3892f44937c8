using System.Xml;

using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Base;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	/// <summary>
	/// Tells the server's interceptor that the user received a cached message, so it is not sent again.
	/// </summary>
	[AsynchronousPacket(typeof(GenericIQSetPacket))]
	public sealed class RemoveMessageFromCacheRequest : IQSetPacket
	{
		/// <summary>
		/// The type name is the namespace, as for the other packets of the protocol.
		/// </summary>
		private static readonly string _iqTypeId = typeof(RemoveMessageFromCacheRequest).ToString();
		private const string QUERY = "query";
		private const string MESSAGE_ID = "MessageId";

		private string _messageId;

		public RemoveMessageFromCacheRequest() : base(_iqTypeId, QUERY) { }

		/// <param name="from">The user the message was cached for.</param>
		/// <param name="messageId">The id of the received message.</param>
		/// <param name="to">The interceptor.</param>
		public RemoveMessageFromCacheRequest(JabberID from, string messageId, JabberID to) : base(_iqTypeId, QUERY, to)
		{
			base.From = from;
			_messageId = messageId;
		}

		public string MessageId
		{
			get { return _messageId; }
		}

		public override void GetProperties(XmlNode properties)
		{
			base.GetProperties(properties);
			XmlElement query = properties["iq"][QUERY];
			XMLNodeUtilities.SetElementText(query, MESSAGE_ID, _messageId, _iqTypeId);
		}

		public override void SetProperties(XmlNode properties)
		{
			base.SetProperties(properties);
			XmlElement messageId = properties["iq"][QUERY][MESSAGE_ID, _iqTypeId];
			_messageId = messageId == null ? null : messageId.InnerText;
		}
	}
}
