// Stand-in for Coversant.SoapBox.Core.Bytestreams.DirectConnectStreamInitiationRequest
// (Coversant.SoapBox): the offer of a bytestream (XEP-0095 stream initiation, with the size of what
// it will carry in a XEP-0096 file element).

using System.Globalization;
using System.Xml;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Bytestreams
{
    /// <summary>
    /// A stream initiation request; the receiver accepts it with DirectConnectBytestreamManager.ReceiveBytestream.
    /// </summary>
    [AsynchronousPacket(typeof(IQ.GenericIQSetPacket))]
    public sealed class DirectConnectStreamInitiationRequest : IQ.IQSetPacket
    {
        private const string SI_NAMESPACE = "http://jabber.org/protocol/si";
        private const string PROFILE = "http://jabber.org/protocol/si/profile/file-transfer";

        internal DirectConnectStreamInitiationRequest()
            : base(SI_NAMESPACE, "si")
        {
        }

        internal DirectConnectStreamInitiationRequest(JabberID to, string streamID, long size)
            : base(SI_NAMESPACE, "si", to)
        {
            StreamID = streamID;
            Size = size;
        }

        internal string StreamID { get; private set; }

        internal long Size { get; private set; }

        public override void GetProperties(XmlNode properties)
        {
            base.GetProperties(properties);
            XmlElement si = PayloadOf(properties);
            si.SetAttribute("id", StreamID);
            si.SetAttribute("profile", PROFILE);
            var file = (XmlElement)si.AppendChild(si.OwnerDocument.CreateElement("file", PROFILE));
            file.SetAttribute("size", Size.ToString(CultureInfo.InvariantCulture));
        }

        public override void SetProperties(XmlNode properties)
        {
            base.SetProperties(properties);
            XmlElement si = PayloadOf(properties);
            StreamID = si.GetAttribute("id");
            XmlElement file = si["file", PROFILE];
            long size;
            Size = file != null && long.TryParse(file.GetAttribute("size"), NumberStyles.Integer, CultureInfo.InvariantCulture, out size) ? size : 0;
        }
    }
}
