/*
 * The reply to RomBroadcastMessageHistoryRequest, holding a list of RomBroadcastMessage objects.
 * It encodes them as a MessagesCount element plus numbered Item_ elements, each holding one
 * serialized message.
 */
using System.Collections.Generic;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Base;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
	[AsynchronousPacket(typeof(IQResultResponse))]
	public class RomBroadcastMessageHistoryResponse : IQResultPacket
	{
		private static readonly string _iqTypeId = typeof(RomBroadcastMessageHistoryResponse).ToString();

		private IList<RomBroadcastMessage> _broadcastMessageList;

		public IList<RomBroadcastMessage> BroadcastMessages
		{
			get { return _broadcastMessageList; }
		}

		public RomBroadcastMessageHistoryResponse() : base(_iqTypeId)
		{
			_broadcastMessageList = new List<RomBroadcastMessage>();
		}
		public RomBroadcastMessageHistoryResponse(RomBroadcastMessageHistoryRequest request) : base(_iqTypeId, request)
		{
			_broadcastMessageList = new List<RomBroadcastMessage>();
		}
		/// <summary>
		/// Stores the caller's list itself. It must be non-null for GetProperties, and it must
		/// accept Add if SetProperties is later called on this instance.
		/// </summary>
		public RomBroadcastMessageHistoryResponse(RomBroadcastMessageHistoryRequest request, IList<RomBroadcastMessage> broadcastMessageList) : base(_iqTypeId, request)
		{
			_broadcastMessageList = broadcastMessageList;
		}

		public override void GetProperties(System.Xml.XmlNode properties)
		{
			base.GetProperties(properties);

			System.Xml.XmlElement query = properties["iq"]["query"];

            // For two messages this writes MessagesCount "2", followed by Item_0 and Item_1.
            XMLNodeUtilities.SetElementText(query, "MessagesCount", _broadcastMessageList.Count.ToString(), _iqTypeId);

            for (int i = 0; i < _broadcastMessageList.Count; ++i)
                XMLNodeUtilities.SetElementText(query, "Item_" + i.ToString(), MessageUtility.Serialize(_broadcastMessageList[i]), _iqTypeId);
		}

		public override void SetProperties(System.Xml.XmlNode properties)
		{
			base.SetProperties(properties);

			System.Xml.XmlElement query = properties["iq"]["query"];

            System.Xml.XmlElement countNode = query["MessagesCount", _iqTypeId];
            // MessagesCount must be present and numeric, or parsing throws.
            int msgCount = int.Parse(countNode.InnerText);
			for (int i = 0; i < msgCount; ++i)
			{
                System.Xml.XmlElement itemNode = query["Item_" + i.ToString(), _iqTypeId];
                // Missing items are skipped, and payloads that are not RomBroadcastMessage are
                // appended as null.
                if (itemNode != null)
                    _broadcastMessageList.Add(MessageUtility.Deserialize(itemNode.InnerText) as RomBroadcastMessage);
			}
		}
	}
}
