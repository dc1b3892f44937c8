namespace Messaging.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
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
    /// the session sends and writes the stanzas the test gives it. As a server (<see cref="Serve"/>)
    /// it takes one login after the other, answers each stanza with what the test's responder
    /// gives and keeps the stanzas for <see cref="WaitForStanza"/>.
    /// </summary>
    internal sealed class XmppPeer : IDisposable
    {
        private const int TIMEOUT_MS = 10000;
        private const string STREAM_HEADER = "<?xml version='1.0'?><stream:stream from='localhost' id='s1' version='1.0' xmlns='jabber:client' xmlns:stream='http://etherx.jabber.org/streams'>";

        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly StringBuilder _received = new StringBuilder();
        private readonly BlockingCollection<XmlElement> _stanzas = new BlockingCollection<XmlElement>();
        private readonly string _userName;
        private readonly string _password;
        private Decoder _decoder = Encoding.UTF8.GetDecoder();
        private TcpClient _client;
        private NetworkStream _stream;
        private int _position;
        private int _logins;
        private volatile bool _disposed;

        public XmppPeer()
            : this("alice", "secret")
        {
        }

        /// <param name="userName">The one user the peer lets log in.</param>
        /// <param name="password">That user's password.</param>
        public XmppPeer(string userName, string password)
        {
            _userName = userName;
            _password = password;
            _listener.Start();
        }

        /// <summary>
        /// The port the peer listens on (on 127.0.0.1).
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// How many sessions have logged in so far.
        /// </summary>
        public int Logins
        {
            get { return _logins; }
        }

        /// <summary>
        /// Serves sessions on a thread of its own: each one that connects logs in (or is refused) and
        /// then gets, for each stanza it sends, what <paramref name="respond"/> returns (nothing for
        /// null). Every stanza is also kept for <see cref="WaitForStanza"/>.
        /// </summary>
        public void Serve(Func<XmlElement, string> respond)
        {
            new Thread(() =>
            {
                while (!_disposed)
                {
                    try
                    {
                        accept();
                        Interlocked.Increment(ref _logins);
                        serveStanzas(respond);
                    }
                    catch (Exception)
                    {
                        // A refused login or a closed connection: wait for the next session.
                    }
                }
            }) { IsBackground = true, Name = "XMPP peer" }.Start();
        }

        /// <summary>
        /// The first stanza kept since the last call that <paramref name="match"/> accepts; the ones
        /// before it are dropped.
        /// </summary>
        public XmlElement WaitForStanza(Predicate<XmlElement> match)
        {
            XmlElement stanza;
            while (_stanzas.TryTake(out stanza, TIMEOUT_MS))
            {
                if (match(stanza))
                    return stanza;
            }
            throw new System.TimeoutException("The session sent no such stanza.");
        }

        /// <summary>
        /// Closes the connection of the session, as a network failure would.
        /// </summary>
        public void DropConnection()
        {
            _client.Close();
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
            _disposed = true;
            if (_client != null)
                _client.Close();
            _listener.Stop();
        }

        private void accept()
        {
            TcpClient client = _listener.AcceptTcpClient();
            _received.Clear();
            _position = 0;
            _decoder = Encoding.UTF8.GetDecoder();
            _client = client;
            _client.ReceiveTimeout = TIMEOUT_MS;
            _stream = _client.GetStream();

            readUntil("<stream:stream");
            readUntil(">");
            write(STREAM_HEADER + "<stream:features><mechanisms xmlns='urn:ietf:params:xml:ns:xmpp-sasl'><mechanism>PLAIN</mechanism></mechanisms></stream:features>");
            string auth = readUntil("</auth>");
            string plain = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(auth.IndexOf('>') + 1, auth.LastIndexOf('<') - auth.IndexOf('>') - 1)));
            if (plain != "\0" + _userName + "\0" + _password)
            {
                write("<failure xmlns='urn:ietf:params:xml:ns:xmpp-sasl'><not-authorized/></failure>");
                throw new InvalidOperationException("Login refused.");
            }
            write("<success xmlns='urn:ietf:params:xml:ns:xmpp-sasl'/>");

            readUntil("<stream:stream");
            readUntil(">");
            write(STREAM_HEADER + "<stream:features><bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'/></stream:features>");
            readUntil("</iq>");
            write("<iq type='result' id='bind_1'><bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'><jid>" + _userName + "@localhost/test</jid></bind></iq>");
        }

        /// <summary>
        /// Reads the session's stanzas until it closes the stream or the connection.
        /// </summary>
        private void serveStanzas(Func<XmlElement, string> respond)
        {
            _client.ReceiveTimeout = 0;
            var settings = new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment };
            using (XmlReader reader = XmlReader.Create(new ReceivedText(this), settings))
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element || reader.Depth != 0)
                        continue;
                    var document = new XmlDocument();
                    using (XmlReader subtree = reader.ReadSubtree())
                        document.Load(subtree);
                    XmlElement stanza = document.DocumentElement;
                    string answer = respond(stanza);
                    if (answer != null)
                        write(answer);
                    _stanzas.Add(stanza);
                }
            }
        }

        /// <summary>
        /// Reads what the session sent next into the received text; false when the connection closed.
        /// </summary>
        private bool receive()
        {
            var buffer = new byte[4096];
            int count = _stream.Read(buffer, 0, buffer.Length);
            if (count == 0)
                return false;
            var chars = new char[_decoder.GetCharCount(buffer, 0, count)];
            _decoder.GetChars(buffer, 0, count, chars, 0);
            _received.Append(chars);
            return true;
        }

        /// <summary>
        /// Reads until <paramref name="marker"/> has arrived and returns what came before it with the marker.
        /// </summary>
        private string readUntil(string marker)
        {
            int end;
            while ((end = _received.ToString().IndexOf(marker, _position, StringComparison.Ordinal)) < 0)
            {
                if (!receive())
                    throw new InvalidOperationException("The session closed the connection.");
            }
            string text = _received.ToString(_position, end + marker.Length - _position);
            _position = end + marker.Length;
            return text;
        }

        private void write(string xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            lock (_listener)
                _stream.Write(bytes, 0, bytes.Length);
        }
    
        /// <summary>
        /// The text the session sent after its login, as it arrives.
        /// </summary>
        private sealed class ReceivedText : TextReader
        {
            private readonly XmppPeer _peer;

            public ReceivedText(XmppPeer peer)
            {
                _peer = peer;
            }

            public override int Read(char[] buffer, int index, int count)
            {
                if (_peer._position >= _peer._received.Length && !_peer.receive())
                    return 0;
                int length = Math.Min(count, _peer._received.Length - _peer._position);
                _peer._received.CopyTo(_peer._position, buffer, index, length);
                _peer._position += length;
                return length;
            }

            public override int Read()
            {
                var one = new char[1];
                return Read(one, 0, 1) == 0 ? -1 : one[0];
            }
        }
    }
}
