/*
 * An IQ get packet that asks for the history identified by Id and expects a GetHistoryResponse.
 * The id travels as the text of a HistoryId element whose namespace is this type's full name.
 */
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [AsynchronousPacket(typeof(GenericIQGetPacket))]
    public sealed class GetHistoryCommand : IQGetPacket
    {
        private static readonly string _iqTypeId = typeof(GetHistoryCommand).ToString();
        private string _id = string.Empty;

        public GetHistoryCommand() : base(_iqTypeId, typeof(GetHistoryResponse))
        {
        }
        public GetHistoryCommand(string to, string id) : base(_iqTypeId, typeof(GetHistoryResponse))
        {
            To = new JabberID(to);
            _id = id;
        }
        public GetHistoryCommand(JabberID to, string id) : base(_iqTypeId, typeof(GetHistoryResponse))
        {
            To = to;
            _id = id;
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public override Packet CreateInstance()
        {
            return new GetHistoryCommand();
        }

		public override void GetProperties(System.Xml.XmlNode properties)
		{
			base.GetProperties(properties);

			XMLNodeUtilities.SetElementText(properties["iq"]["query"], "HistoryId", _id, _iqTypeId);
		}

		public override void SetProperties(System.Xml.XmlNode properties)
		{
			base.SetProperties(properties);

            // A missing HistoryId element resets Id to an empty string rather than keeping the
            // previous value.
            System.Xml.XmlElement idNode = properties["iq"]["query"]["HistoryId", _iqTypeId];
			if (idNode != null)
				_id = idNode.InnerText;
			else
				_id = string.Empty;
		}
    }
}
