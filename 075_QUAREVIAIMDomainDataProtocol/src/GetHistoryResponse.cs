/*
 * The reply to GetHistoryCommand, carrying a list of Message objects. GetProperties writes a
 * MessagesCount element followed by one serialized message per index. SetProperties reads the
 * count and then the numbered items, appending them to History.
 */
using System.Collections.Generic;
using System.Xml;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [AsynchronousPacket(typeof(IQResultResponse))]
    public sealed class GetHistoryResponse : IQResultPacket
    {
        private static readonly string _iqTypeId = typeof(GetHistoryResponse).ToString();
        private List<Message> _history = new List<Message>();

        public GetHistoryResponse() : base(_iqTypeId)
        {
        }
        public GetHistoryResponse(GetHistoryCommand request) : base(_iqTypeId, request)
        {
        }

        public List<Message> History
        {
            get { return _history; }
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);

            XmlElement query = properties["iq"]["query"];

            // For two messages this writes MessagesCount "2", then Item_0 and Item_1, all in this
            // type's namespace.
            XMLNodeUtilities.SetElementText(query, "MessagesCount", _history.Count.ToString(), _iqTypeId);

            for (int i = 0; i < _history.Count; ++i)
				XMLNodeUtilities.SetElementText(query, string.Concat("Item_", i.ToString()), MessageUtility.Serialize(_history[i]), _iqTypeId);
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);

            XmlElement query = properties["iq"]["query"];

            XmlElement countNode = query["MessagesCount", _iqTypeId];
            // The MessagesCount element must exist and hold an integer, or int.Parse (or the null
            // element) throws.
            int msgCount = int.Parse(countNode.InnerText);
            for (int i = 0; i < msgCount; ++i)
            {
                XmlElement itemNode = query[string.Concat("Item_", i.ToString()), _iqTypeId];
                // Missing items are skipped, so History can end up shorter than the count. A
                // payload that is not a Message is added as null. Items are appended to the
                // existing list, which is not cleared first.
                if (itemNode != null)
                    _history.Add(MessageUtility.Deserialize(itemNode.InnerText) as Message);
            }
        }
    }
}
