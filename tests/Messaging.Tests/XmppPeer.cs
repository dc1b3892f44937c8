namespace Messaging.Tests
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Xml;

    using Coversant.SoapBox.Base;
    using Coversant.SoapBox.Core;

    /// <summary>
    /// The other end of a messenger's XMPP connection, on the loopback interface and inside the
    /// test: it lets one session log in (SASL PLAIN, resource binding) and then reads the stanzas
    /// the session sends and writes the stanzas the test gives it.
    /// </summary>
    internal sealed class XmppPeer : IDisposable
    {
        private const int TIMEOUT_MS = 10000;
        private const string STREAM_HEADER = "<?xml version='1.0'?><stream:stream from='localhost' id='s1' version='1.0' xmlns='jabber:client' xmlns:stream='http://etherx.jabber.org/streams'>";

        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly StringBuilder _received = new StringBuilder();
        private TcpClient _client;
        private NetworkStream _stream;
        private int _position;

        public XmppPeer()
        {
            _listener.Start();
        }

        /// <summary>
        /// Logs a session in as alice@localhost/test and returns it with the messenger's packets
        /// registered, as the messenger's user session does after its login.
        /// </summary>
        public Session Login()
        {
            var options = new ConnectionOptions { EndPoint = (IPEndPoint)_listener.LocalEndpoint, XMPPDomain = "localhost" };
            Exception failure = null;
            var server = new Thread(() =>
            {
                try
                {
                    accept();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            server.Start();
            Session session = Session.Login("alice", "secret", "test", false, options);
            server.Join();
            if (failure != null)
                throw failure;
            AssemblyPacketScanner.BuildPriorityTrees(typeof(QUAREVIA.IM.Domain.Data.Protocol.Message).Assembly, session);
            return session;
        }

        /// <summary>
        /// The next stanza the session sent, whole.
        /// </summary>
        public XmlDocument ReadStanza()
        {
            string text = readUntil("</iq>");
            var document = new XmlDocument();
            document.LoadXml(text.Substring(text.IndexOf("<iq", StringComparison.Ordinal)));
            return document;
        }

        /// <summary>
        /// Sends <paramref name="packet"/> to the session.
        /// </summary>
        public void Write(Packet packet)
        {
            write(packet.GetXML());
        }

        /// <summary>
        /// Sends <paramref name="xml"/> to the session as it is.
        /// </summary>
        public void WriteRaw(string xml)
        {
            write(xml);
        }

        public void Dispose()
        {
            if (_client != null)
                _client.Close();
            _listener.Stop();
        }

        private void accept()
        {
            _client = _listener.AcceptTcpClient();
            _client.ReceiveTimeout = TIMEOUT_MS;
            _stream = _client.GetStream();

            readUntil("<stream:stream");
            readUntil(">");
            write(STREAM_HEADER + "<stream:features><mechanisms xmlns='urn:ietf:params:xml:ns:xmpp-sasl'><mechanism>PLAIN</mechanism></mechanisms></stream:features>");
            string auth = readUntil("</auth>");
            string plain = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(auth.IndexOf('>') + 1, auth.LastIndexOf('<') - auth.IndexOf('>') - 1)));
            write(plain == "\0alice\0secret" ? "<success xmlns='urn:ietf:params:xml:ns:xmpp-sasl'/>" : "<failure xmlns='urn:ietf:params:xml:ns:xmpp-sasl'><not-authorized/></failure>");

            readUntil("<stream:stream");
            readUntil(">");
            write(STREAM_HEADER + "<stream:features><bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'/></stream:features>");
            readUntil("</iq>");
            write("<iq type='result' id='bind_1'><bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'><jid>alice@localhost/test</jid></bind></iq>");
        }

        /// <summary>
        /// Reads until <paramref name="marker"/> has arrived and returns what came before it with the marker.
        /// </summary>
        private string readUntil(string marker)
        {
            var buffer = new byte[4096];
            int end;
            while ((end = _received.ToString().IndexOf(marker, _position, StringComparison.Ordinal)) < 0)
            {
                int count = _stream.Read(buffer, 0, buffer.Length);
                if (count == 0)
                    throw new InvalidOperationException("The session closed the connection.");
                _received.Append(Encoding.UTF8.GetString(buffer, 0, count));
            }
            string text = _received.ToString(_position, end + marker.Length - _position);
            _position = end + marker.Length;
            return text;
        }

        private void write(string xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            _stream.Write(bytes, 0, bytes.Length);
        }
    }
}
