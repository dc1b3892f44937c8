/*
 * A request for a list of template strings, and the response that returns them as one
 * XmlSerializer document inside a Templates element in the response's namespace.
 */
using System.Xml;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core;
using Coversant.SoapBox.Core.IQ;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    [AsynchronousPacket(typeof(GenericIQGetPacket))]
    public sealed class GetTemplatesRequest : IQGetPacket
    {
        private static readonly string _iqTypeId = typeof(GetTemplatesRequest).ToString();

        public GetTemplatesRequest() : base(_iqTypeId, typeof(GetTemplatesResponse))
        {
        }
        public GetTemplatesRequest(string to) : base(_iqTypeId, typeof(GetTemplatesResponse))
        {
            To = new JabberID(to);
        }
    }

    [AsynchronousPacket(typeof(IQResultResponse))]
    public sealed class GetTemplatesResponse : IQResultPacket
    {
        private static readonly string _iqTypeId = typeof(GetTemplatesResponse).ToString();

        private List<string> _templates = new List<string>();

        public GetTemplatesResponse() : base(_iqTypeId)
        {
        }
        public GetTemplatesResponse(GetTemplatesRequest request) : base(_iqTypeId, request)
        {
        }

        public List<string> Templates
        {
            get { return _templates; }
            // Ignores null, so Templates always refers to a list once the instance is built.
            set { if (value != null) _templates = value; }
        }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);

            XmlElement query = properties["iq"]["query"];

            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);

            XmlSerializer ser = new XmlSerializer(typeof(List<string>));
            // This serializer call passes no namespace table, so the default xsi and xsd
            // declarations appear in the output.
            ser.Serialize(sw, Templates);

            XMLNodeUtilities.SetElementText(query, "Templates", sb.ToString(), _iqTypeId);
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);

            XmlElement query = properties["iq"]["query"];

            // The Templates element must exist, or reading InnerText throws.
            StringReader sr = new StringReader(query["Templates", _iqTypeId].InnerText);

            XmlSerializer ser = new XmlSerializer(typeof(List<string>));
            // If deserialization yields something other than a List of string, the null goes to
            // the setter, which ignores it and keeps the previous list.
            Templates = ser.Deserialize(sr) as List<string>;
        }
    }
}
