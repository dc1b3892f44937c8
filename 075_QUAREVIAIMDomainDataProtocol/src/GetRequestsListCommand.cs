/*
 * An IQ get packet asking for a list of client requests and expecting a GetRequestsListResponse.
 * It carries a filter string and a request id as two elements in this type's namespace.
 */
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	[AsynchronousPacket(typeof(GenericIQGetPacket))]
	public sealed class GetRequestsListCommand : IQGetPacket
	{
		private static readonly string _iqTypeId = typeof(GetRequestsListCommand).ToString();
		private string _filter = string.Empty;
		private string _id = string.Empty;

		public GetRequestsListCommand() : base(_iqTypeId, typeof(GetRequestsListResponse))
		{
		}
		public GetRequestsListCommand(string to, string filter, string id) : base(_iqTypeId, typeof(GetRequestsListResponse))
		{
			To = new JabberID(to);
			_filter = filter;
			_id = id;
		}
		public GetRequestsListCommand(JabberID to, string filter, string id) : base(_iqTypeId, typeof(GetRequestsListResponse))
		{
			To = to;
			_filter = filter;
			_id = id;
		}

		public string Filter
		{
			get { return _filter; }
			set { _filter = value; }
		}

		public string Id
		{
			get { return _id; }
			set { _id = value; }
		}

		public override Packet CreateInstance()
		{
			return new GetRequestsListCommand();
		}

		public override void GetProperties(System.Xml.XmlNode properties)
		{
			base.GetProperties(properties);

			System.Xml.XmlElement query = properties["iq"]["query"];

			// The filter travels in an element named Request and the id in one named RequestId;
			// SetProperties reads these same two names.
			XMLNodeUtilities.SetElementText(query, "Request", _filter, _iqTypeId);
			XMLNodeUtilities.SetElementText(query, "RequestId", _id, _iqTypeId);
		}

		public override void SetProperties(System.Xml.XmlNode properties)
		{
			base.SetProperties(properties);

			System.Xml.XmlElement query = properties["iq"]["query"];

			System.Xml.XmlElement filterNode = query["Request", _iqTypeId];
			// Each missing element resets its field to an empty string, so no value survives from
			// before the call.
			if (filterNode != null)
				_filter = filterNode.InnerText;
			else
				_filter = string.Empty;

			System.Xml.XmlElement idNode = query["RequestId", _iqTypeId];
			if (idNode != null)
				_id = idNode.InnerText;
			else
				_id = string.Empty;
		}
	}
}
