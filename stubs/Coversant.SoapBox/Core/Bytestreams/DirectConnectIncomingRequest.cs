// Stand-in for Coversant.SoapBox.Core.Bytestreams.DirectConnectIncomingRequest (Coversant.SoapBox):
// the sender's stream host for an accepted bytestream (XEP-0065, one direct stream host); the
// receiver connects to it with DirectConnectBytestreamManager.PrepareToReceive.

using System.Globalization;
using System.Xml;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Bytestreams
{
    /// <summary>
    /// A bytestreams request naming the stream host.
    /// </summary>
    [AsynchronousPacket(typeof(IQ.GenericIQSetPacket))]
    public sealed class DirectConnectIncomingRequest : IQ.IQSetPacket
    {
        private const string BYTESTREAMS_NAMESPACE = "http://jabber.org/protocol/bytestreams";

        internal DirectConnectIncomingRequest()
            : base(BYTESTREAMS_NAMESPACE, "query")
        {
        }

        internal DirectConnectIncomingRequest(JabberID to, string streamID, JabberID hostJID, string host, int port)
            : base(BYTESTREAMS_NAMESPACE, "query", to)
        {
            StreamID = streamID;
            HostJID = hostJID;
            Host = host;
            Port = port;
        }

        internal string StreamID { get; private set; }

        internal JabberID HostJID { get; private set; }

        internal string Host { get; private set; }

        internal int Port { get; private set; }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement query = PayloadOf(properties);
            query.SetAttribute("sid", StreamID);
            query.SetAttribute("mode", "tcp");
            var streamHost = (XmlElement)query.AppendChild(query.OwnerDocument.CreateElement("streamhost", BYTESTREAMS_NAMESPACE));
            streamHost.SetAttribute("jid", HostJID.FullJabberID);
            streamHost.SetAttribute("host", Host);
            streamHost.SetAttribute("port", Port.ToString(CultureInfo.InvariantCulture));
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            XmlElement query = PayloadOf(properties);
            StreamID = query.GetAttribute("sid");
            XmlElement streamHost = query["streamhost", BYTESTREAMS_NAMESPACE];
            if (streamHost != null)
            {
                HostJID = new JabberID(streamHost.GetAttribute("jid"));
                Host = streamHost.GetAttribute("host");
                int port;
                Port = int.TryParse(streamHost.GetAttribute("port"), NumberStyles.Integer, CultureInfo.InvariantCulture, out port) ? port : 0;
            }
        }
    }
}
