// Stand-in for Coversant.SoapBox.Core.Session (Coversant.SoapBox): a client connection to an XMPP
// server (RFC 6120). Login connects over TCP (directly or through a proxy), opens the stream, takes
// STARTTLS when asked and offered, authenticates with SASL SCRAM-SHA-1 or PLAIN, binds the resource,
// and then reads stanzas on a thread of its own. Answers to Send are handed to the waiting caller;
// every other stanza becomes a packet that the handlers registered for its type get on a second
// thread, so a handler may itself call Send.

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Coversant.Proxy.Client;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core.IQ;

namespace Coversant.SoapBox.Core
{
    /// <summary>
    /// An authenticated XMPP client session.
    /// </summary>
    public sealed class Session : IDisposable
    {
        private const string STREAMS_NAMESPACE = "http://etherx.jabber.org/streams";
        private const string TLS_NAMESPACE = "urn:ietf:params:xml:ns:xmpp-tls";
        private const string SASL_NAMESPACE = "urn:ietf:params:xml:ns:xmpp-sasl";
        private const string BIND_NAMESPACE = "urn:ietf:params:xml:ns:xmpp-bind";
        private const string SESSION_NAMESPACE = "urn:ietf:params:xml:ns:xmpp-session";
        private const int RESPONSE_TIMEOUT_MS = 30000;

        private readonly PacketFactory _factory = new PacketFactory();
        private readonly ConnectionOptions _options;
        private readonly object _writeLock = new object();
        private readonly Dictionary<string, TaskCompletionSource<XmlElement>> _pending = new Dictionary<string, TaskCompletionSource<XmlElement>>();
        private readonly BlockingCollection<Packet> _received = new BlockingCollection<Packet>();
        private TcpClient _client;
        private System.IO.Stream _stream;
        private XmlReader _reader;
        private Thread _dispatchThread;
        private string _domain;
        private volatile bool _connected;
        private volatile bool _authenticated;
        private volatile bool _closing;
        private int _closeReported;

        private Session(ConnectionOptions options)
        {
            _options = options;
            _domain = !string.IsNullOrEmpty(options.XMPPDomain) ? options.XMPPDomain : options.HostName;
            AssemblyPacketScanner.BuildPriorityTrees(typeof(Session).Assembly, this);
        }

        /// <summary>
        /// How long Login waits for the server before it gives up with a TimeoutException.
        /// </summary>
        public static int LoginTimeoutMs { get; set; } = 30000;

        /// <summary>
        /// Raised once when the session's stream closes, and again each time a bytestream it received
        /// a packet over closes; handlers get whether the close was wanted.
        /// </summary>
        public event Action<ConnectionCloseReason> StreamCloseEvent;

        /// <summary>
        /// The session's own address, as the server bound it.
        /// </summary>
        public JabberID ClientJID { get; set; }

        public bool IsConnected
        {
            get { return _connected; }
        }

        public bool IsAuthenticated
        {
            get { return _connected && _authenticated; }
        }

        /// <summary>
        /// The options the session connected with.
        /// </summary>
        public ConnectionOptions ServerInformation
        {
            get { return _options; }
        }

        /// <summary>
        /// The XMPP domain of the session, as the server named it in its stream header.
        /// </summary>
        public string Domain
        {
            get { return _domain; }
        }

        internal PacketFactory Factory
        {
            get { return _factory; }
        }

        /// <summary>
        /// The local address of the connection to the server.
        /// </summary>
        internal IPAddress LocalAddress
        {
            get { return ((IPEndPoint)_client.Client.LocalEndPoint).Address; }
        }

        /// <summary>
        /// Connects to the server of <paramref name="options"/> and logs in as
        /// <paramref name="userName"/> on the resource <paramref name="resource"/>.
        /// </summary>
        /// <param name="useTls">Whether to encrypt the stream when the server offers STARTTLS; the
        /// server's certificate must then be trusted.</param>
        /// <exception cref="Coversant.SoapBox.Base.TimeoutException">The server did not complete the login within <see cref="LoginTimeoutMs"/>.</exception>
        /// <exception cref="AuthenticationException">The server refused the user name and password.</exception>
        public static Session Login(string userName, string password, string resource, bool useTls, ConnectionOptions options)
        {
            if (options == null)
                throw new ArgumentNullException("options");
            var session = new Session(options);
            bool timedOut = false;
            using (new Timer(state => { timedOut = true; session.closeConnection(); }, null, LoginTimeoutMs, Timeout.Infinite))
            {
                try
                {
                    session.open(userName, password, resource, useTls);
                }
                catch (Exception ex)
                {
                    session.closeConnection();
                    if (timedOut)
                        throw new Coversant.SoapBox.Base.TimeoutException(string.Format("The XMPP server did not complete the login within {0} ms ({1}).", LoginTimeoutMs, ex.Message));
                    throw;
                }
            }
            if (timedOut)
            {
                session.closeConnection();
                throw new Coversant.SoapBox.Base.TimeoutException(string.Format("The XMPP server did not complete the login within {0} ms.", LoginTimeoutMs));
            }
            session.startThreads();
            return session;
        }

        /// <summary>
        /// Sends <paramref name="packet"/>; for an IQ request, waits for the answer and returns it as a
        /// packet, otherwise returns null.
        /// </summary>
        /// <exception cref="InvalidOperationException">The server answered with an error.</exception>
        /// <exception cref="Coversant.SoapBox.Base.TimeoutException">No answer came in time.</exception>
        public Packet Send(Packet packet)
        {
            var request = packet as IQPacket;
            if (request == null || request is IQResultPacket)
            {
                SendAndForget(packet);
                return null;
            }

            var answer = new TaskCompletionSource<XmlElement>();
            lock (_pending)
                _pending[packet.ID] = answer;
            try
            {
                SendAndForget(packet);
                if (!answer.Task.Wait(RESPONSE_TIMEOUT_MS))
                    throw new Coversant.SoapBox.Base.TimeoutException(string.Format("No answer to {0} '{1}' within {2} ms.", packet.GetType().Name, packet.ID, RESPONSE_TIMEOUT_MS));
            }
            finally
            {
                lock (_pending)
                    _pending.Remove(packet.ID);
            }

            XmlElement stanza = answer.Task.Result;
            if (stanza == null)
                throw new IOException(string.Format("The connection closed before the answer to '{0}' arrived.", packet.ID));
            if (stanza.GetAttribute("type") == "error")
                throw new InvalidOperationException(string.Format("The server answered {0} '{1}' with an error: {2}", packet.GetType().Name, packet.ID, describeError(stanza)));
            return readAnswer(request, stanza);
        }

        /// <summary>
        /// Sends <paramref name="packet"/> without waiting for any answer.
        /// </summary>
        public void SendAndForget(Packet packet)
        {
            if (!_connected)
                throw new InvalidOperationException("The session is not connected.");
            write(packet.GetXML());
        }

        /// <summary>
        /// Has <paramref name="handler"/> called for each received packet of <paramref name="packetType"/>
        /// (or a type derived from it).
        /// </summary>
        public void AddHandler(Type packetType, PacketFactory.PacketReceivedDelegate handler)
        {
            _factory.AddHandler(packetType, handler);
        }

        public void RemoveHandler(Type packetType, PacketFactory.PacketReceivedDelegate handler)
        {
            _factory.RemoveHandler(packetType, handler);
        }

        /// <summary>
        /// Ends the stream; StreamCloseEvent is raised with Normal on the calling thread.
        /// </summary>
        public void CloseStream()
        {
            if (!_connected)
                return;
            _closing = true;
            try
            {
                write("</stream:stream>");
            }
            catch (IOException)
            {
            }
            reportClose(ConnectionCloseReason.Normal);
        }

        public void Dispose()
        {
            _closing = true;
            closeConnection();
        }

        /// <summary>
        /// Hands <paramref name="packet"/>, received outside the stream, to the handlers at once.
        /// </summary>
        internal void DispatchNow(Packet packet)
        {
            _factory.Dispatch(packet);
        }

        /// <summary>
        /// Reports the close of a bytestream the session received a packet over.
        /// </summary>
        internal void ReportBytestreamClosed()
        {
            raiseStreamClose(ConnectionCloseReason.Normal);
        }

        private void open(string userName, string password, string resource, bool useTls)
        {
            _client = ProxyConnector.Connect(_options);
            _stream = _client.GetStream();
            _connected = true;

            XmlElement features = openStream();
            XmlElement startTls = features["starttls", TLS_NAMESPACE];
            if (startTls != null && (useTls || startTls["required", TLS_NAMESPACE] != null))
            {
                write("<starttls xmlns='" + TLS_NAMESPACE + "'/>");
                XmlElement proceed = readElement();
                if (proceed == null || proceed.LocalName != "proceed")
                    throw new IOException("The server refused STARTTLS.");
                var tls = new SslStream(_stream, false);
                tls.AuthenticateAsClient(_domain);
                _stream = tls;
                features = openStream();
            }

            authenticate(features, userName, password);
            features = openStream();
            if (features["bind", BIND_NAMESPACE] == null)
                throw new IOException("The server offers no resource binding.");

            XmlElement bound = query("<iq type='set' id='bind_1'><bind xmlns='" + BIND_NAMESPACE + "'><resource>"
                + SecurityElement.Escape(resource) + "</resource></bind></iq>", "bind_1");
            ClientJID = new JabberID(bound["bind", BIND_NAMESPACE]["jid", BIND_NAMESPACE].InnerText);

            // The old session establishment (RFC 3921) is sent only when the server still needs it.
            XmlElement sessionFeature = features["session", SESSION_NAMESPACE];
            if (sessionFeature != null && sessionFeature["optional", SESSION_NAMESPACE] == null)
                query("<iq type='set' id='session_1'><session xmlns='" + SESSION_NAMESPACE + "'/></iq>", "session_1");
            _authenticated = true;
        }

        /// <summary>
        /// Sends a stream header, reads the server's and returns its stream features.
        /// </summary>
        private XmlElement openStream()
        {
            write("<?xml version='1.0'?><stream:stream to='" + SecurityElement.Escape(_domain)
                + "' xmlns='jabber:client' xmlns:stream='" + STREAMS_NAMESPACE + "' version='1.0'>");
            _reader = XmlReader.Create(_stream, new XmlReaderSettings { CloseInput = false, DtdProcessing = DtdProcessing.Prohibit });
            while (_reader.Read() && _reader.NodeType != XmlNodeType.Element)
            {
            }
            if (_reader.NodeType != XmlNodeType.Element || _reader.LocalName != "stream" || _reader.NamespaceURI != STREAMS_NAMESPACE)
                throw new IOException("The server did not open an XMPP stream.");
            string from = _reader.GetAttribute("from");
            if (!string.IsNullOrEmpty(from))
                _domain = from;

            XmlElement features = readElement();
            if (features == null || features.LocalName != "features" || features.NamespaceURI != STREAMS_NAMESPACE)
                throw new IOException("The server sent no stream features" + (features != null ? ": " + features.OuterXml : "."));
            return features;
        }

        private void authenticate(XmlElement features, string userName, string password)
        {
            var mechanisms = new List<string>();
            XmlElement offered = features["mechanisms", SASL_NAMESPACE];
            if (offered != null)
            {
                foreach (XmlNode node in offered.ChildNodes)
                    mechanisms.Add(node.InnerText);
            }

            XmlElement outcome;
            if (mechanisms.Contains("SCRAM-SHA-1"))
                outcome = authenticateScram(userName, password);
            else if (mechanisms.Contains("PLAIN"))
            {
                string plain = Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + userName + "\0" + password));
                write("<auth xmlns='" + SASL_NAMESPACE + "' mechanism='PLAIN'>" + plain + "</auth>");
                outcome = readElement();
            }
            else
                throw new AuthenticationException("The server offers no supported SASL mechanism (" + string.Join(", ", mechanisms) + ").");

            if (outcome == null || outcome.LocalName != "success")
                throw new AuthenticationException("The server refused the login of '" + userName + "': " + (outcome != null ? describeError(outcome) : "connection closed"));
        }

        /// <summary>
        /// SASL SCRAM-SHA-1 (RFC 5802) without channel binding; returns the server's last element
        /// after checking its signature.
        /// </summary>
        private XmlElement authenticateScram(string userName, string password)
        {
            var nonceBytes = new byte[18];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(nonceBytes);
            string clientNonce = Convert.ToBase64String(nonceBytes);
            string clientFirstBare = "n=" + userName.Replace("=", "=3D").Replace(",", "=2C") + ",r=" + clientNonce;
            write("<auth xmlns='" + SASL_NAMESPACE + "' mechanism='SCRAM-SHA-1'>"
                + Convert.ToBase64String(Encoding.UTF8.GetBytes("n,," + clientFirstBare)) + "</auth>");

            XmlElement challenge = readElement();
            if (challenge == null || challenge.LocalName != "challenge")
                return challenge;
            string serverFirst = Encoding.UTF8.GetString(Convert.FromBase64String(challenge.InnerText));
            var fields = new Dictionary<string, string>();
            foreach (string field in serverFirst.Split(','))
            {
                if (field.Length > 1 && field[1] == '=')
                    fields[field.Substring(0, 1)] = field.Substring(2);
            }
            if (!fields.ContainsKey("r") || !fields["r"].StartsWith(clientNonce, StringComparison.Ordinal) || !fields.ContainsKey("s") || !fields.ContainsKey("i"))
                throw new AuthenticationException("The server's SCRAM challenge is not valid.");

            byte[] saltedPassword;
            using (var pbkdf2 = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), Convert.FromBase64String(fields["s"]), int.Parse(fields["i"])))
                saltedPassword = pbkdf2.GetBytes(20);
            byte[] clientKey = hmac(saltedPassword, "Client Key");
            byte[] storedKey;
            using (var sha1 = SHA1.Create())
                storedKey = sha1.ComputeHash(clientKey);
            string clientFinalWithoutProof = "c=biws,r=" + fields["r"];
            string authMessage = clientFirstBare + "," + serverFirst + "," + clientFinalWithoutProof;
            byte[] clientSignature = hmac(storedKey, authMessage);
            var proof = new byte[clientKey.Length];
            for (int i = 0; i < proof.Length; i++)
                proof[i] = (byte)(clientKey[i] ^ clientSignature[i]);
            write("<response xmlns='" + SASL_NAMESPACE + "'>"
                + Convert.ToBase64String(Encoding.UTF8.GetBytes(clientFinalWithoutProof + ",p=" + Convert.ToBase64String(proof))) + "</response>");

            XmlElement outcome = readElement();
            if (outcome != null && outcome.LocalName == "success")
            {
                string serverFinal = Encoding.UTF8.GetString(Convert.FromBase64String(outcome.InnerText));
                string expected = "v=" + Convert.ToBase64String(hmac(hmac(saltedPassword, "Server Key"), authMessage));
                if (serverFinal != expected)
                    throw new AuthenticationException("The server's SCRAM signature is wrong.");
            }
            return outcome;
        }

        private static byte[] hmac(byte[] key, string text)
        {
            using (var h = new HMACSHA1(key))
                return h.ComputeHash(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// During login, sends an iq and reads stanzas until its answer, which must be a result.
        /// </summary>
        private XmlElement query(string iq, string id)
        {
            write(iq);
            XmlElement answer;
            while ((answer = readElement()) != null)
            {
                if (answer.LocalName == "iq" && answer.GetAttribute("id") == id)
                {
                    if (answer.GetAttribute("type") != "result")
                        throw new IOException("The server refused '" + id + "': " + describeError(answer));
                    return answer;
                }
            }
            throw new IOException("The connection closed during the login.");
        }

        /// <summary>
        /// Reads the next element of the stream whole; null when the server ends the stream. The reader
        /// is left on the element's end, so nothing after it is waited for.
        /// </summary>
        private XmlElement readElement()
        {
            while (_reader.Read())
            {
                if (_reader.NodeType == XmlNodeType.Element && _reader.Depth == 1)
                {
                    var document = new XmlDocument();
                    using (XmlReader subtree = _reader.ReadSubtree())
                        document.Load(subtree);
                    XmlElement element = document.DocumentElement;
                    if (element.LocalName == "error" && element.NamespaceURI == STREAMS_NAMESPACE && !_authenticated)
                        throw new IOException("Stream error: " + describeError(element));
                    return element;
                }
                if (_reader.NodeType == XmlNodeType.EndElement && _reader.Depth == 0)
                    return null;
            }
            return null;
        }

        private void startThreads()
        {
            new Thread(readLoop) { IsBackground = true, Name = "XMPP reader " + ClientJID }.Start();
            _dispatchThread = new Thread(dispatchLoop) { IsBackground = true, Name = "XMPP dispatcher " + ClientJID };
            _dispatchThread.Start();
        }

        private void readLoop()
        {
            try
            {
                XmlElement stanza;
                while ((stanza = readElement()) != null)
                    handleStanza(stanza);
            }
            catch (Exception ex)
            {
                if (!_closing)
                    Trace.WriteLine("XMPP stream of " + ClientJID + " failed: " + ex.Message);
            }
            finally
            {
                closeConnection();
                lock (_pending)
                {
                    foreach (TaskCompletionSource<XmlElement> waiting in _pending.Values)
                        waiting.TrySetResult(null);
                }
                // The packets already read (a stream error, say) reach their handlers before the close is reported.
                _received.CompleteAdding();
                _dispatchThread.Join(RESPONSE_TIMEOUT_MS);
                reportClose(_closing ? ConnectionCloseReason.Normal : ConnectionCloseReason.Error);
            }
        }

        private void handleStanza(XmlElement stanza)
        {
            if (stanza.LocalName == "iq")
            {
                string type = stanza.GetAttribute("type");
                TaskCompletionSource<XmlElement> waiting = null;
                if (type == "result" || type == "error")
                {
                    lock (_pending)
                        _pending.TryGetValue(stanza.GetAttribute("id"), out waiting);
                }
                if (waiting != null)
                {
                    waiting.TrySetResult(stanza);
                    return;
                }
            }

            Packet packet;
            try
            {
                packet = _factory.CreatePacket(stanza);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unreadable stanza " + stanza.OuterXml + ": " + ex.Message);
                return;
            }
            if (packet != null)
                _received.Add(packet);
        }

        private void dispatchLoop()
        {
            foreach (Packet packet in _received.GetConsumingEnumerable())
                _factory.Dispatch(packet);
        }

        /// <summary>
        /// The answer to <paramref name="request"/> as a packet: the type registered for its payload,
        /// else the request's response type, else the generic result.
        /// </summary>
        private Packet readAnswer(IQPacket request, XmlElement stanza)
        {
            Packet answer = _factory.CreatePacket(stanza);
            if (answer is IQResultResponse && request.ResponseType != null && IQPacket.FindPayload(stanza) != null)
            {
                answer = (Packet)Activator.CreateInstance(request.ResponseType, true);
                var document = new XmlDocument();
                document.AppendChild(document.ImportNode(stanza, true));
                answer.SetProperties(document);
            }
            return answer;
        }

        private static string describeError(XmlElement element)
        {
            XmlElement error = element.LocalName == "error" || element.LocalName == "failure" ? element : element["error"];
            if (error == null)
                return element.LocalName;
            var conditions = new List<string>();
            foreach (XmlNode child in error.ChildNodes)
            {
                if (child is XmlElement)
                    conditions.Add(child.LocalName == "text" ? child.InnerText : child.LocalName);
            }
            return conditions.Count > 0 ? string.Join(" ", conditions) : error.OuterXml;
        }

        private void write(string xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            lock (_writeLock)
            {
                System.IO.Stream stream = _stream;
                if (stream == null)
                    throw new InvalidOperationException("The session is not connected.");
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();
            }
        }

        private void closeConnection()
        {
            _connected = false;
            TcpClient client = _client;
            if (client != null)
                client.Close();
        }

        private void reportClose(ConnectionCloseReason reason)
        {
            if (Interlocked.Exchange(ref _closeReported, 1) == 0)
                raiseStreamClose(reason);
        }

        private void raiseStreamClose(ConnectionCloseReason reason)
        {
            Action<ConnectionCloseReason> handler = StreamCloseEvent;
            if (handler == null)
                return;
            try
            {
                handler(reason);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Stream close handler failed: " + ex);
            }
        }
    }
}
