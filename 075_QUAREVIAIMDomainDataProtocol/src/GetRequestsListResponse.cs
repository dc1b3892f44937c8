/*
 * The reply to GetRequestsListCommand, carrying ClientRequest objects. It is encoded as a
 * RequestsCount element plus numbered Item_ elements, each holding one serialized request.
 */
using System.Xml;
using System.Collections.Generic;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Base;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	[AsynchronousPacket(typeof(IQResultResponse))]
	public sealed class GetRequestsListResponse : IQResultPacket
	{
		private static readonly string _iqTypeId = typeof(GetRequestsListResponse).ToString();
		private List<ClientRequest> _requests = new List<ClientRequest>();

		public GetRequestsListResponse() : base(_iqTypeId)
		{
		}
		public GetRequestsListResponse(GetRequestsListCommand request) : base(_iqTypeId, request)
		{
		}

		public List<ClientRequest> List
		{
			get { return _requests; }
		}

		public override void GetProperties(XmlNode properties)
		{
			base.GetProperties(properties);

			XmlElement query = properties["iq"]["query"];

			// Three requests produce RequestsCount "3" and the elements Item_0 through Item_2.
			XMLNodeUtilities.SetElementText(query, "RequestsCount", _requests.Count.ToString(), _iqTypeId);

			for (int i = 0; i < _requests.Count; ++i)
				XMLNodeUtilities.SetElementText(query, "Item_" + i.ToString(), MessageUtility.Serialize(_requests[i]), _iqTypeId);

		}

		public override void SetProperties(XmlNode properties)
		{
			base.SetProperties(properties);

			XmlElement query = properties["iq"]["query"];

			XmlElement countNode = query["RequestsCount", _iqTypeId];
			// RequestsCount must be present and numeric, or parsing throws before any item is
			// read.
			int msgCount = int.Parse(countNode.InnerText);
			for (int i = 0; i < msgCount; ++i)
			{
				XmlElement itemNode = query["Item_" + i.ToString(), _iqTypeId];
				// Absent items are skipped, and payloads that are not ClientRequest are added as
				// null. New entries are appended to the existing list.
				if (itemNode != null)
				{
					_requests.Add(MessageUtility.Deserialize(itemNode.InnerText) as ClientRequest);
				}
			}
		}
	}
}
