// Stand-in for Coversant.SoapBox.Core.Bytestreams.DirectConnectBytestreamManager (Coversant.SoapBox):
// sends a message packet too big for the server's stream straight to the receiving client over a
// TCP bytestream (XEP-0095 stream initiation, then XEP-0065 SOCKS 5 bytestreams with the sender as
// its own stream host), and reads such packets on the receiving side into the session's handlers.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Coversant.Proxy.Client;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core.IQ;
using Coversant.SoapBox.Core.Message;

namespace Coversant.SoapBox.Core.Bytestreams
{
    /// <summary>
    /// Sends and receives packets over direct bytestreams.
    /// </summary>
    public sealed class DirectConnectBytestreamManager
    {
        private const int CHUNK_SIZE = 8192;
        private const int CONNECT_TIMEOUT_MS = 30000;

        private static readonly DirectConnectBytestreamManager _instance = new DirectConnectBytestreamManager();

        private readonly Dictionary<string, DirectConnectBytestream> _streams = new Dictionary<string, DirectConnectBytestream>();

        private DirectConnectBytestreamManager()
        {
        }

        public static DirectConnectBytestreamManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Progress of packets on their way, on the sending and on the receiving side.
        /// </summary>
        public event EventHandler<PercentCompleteDataEventArgs> Data;

        /// <summary>
        /// Raised when a packet's bytestream has been chosen, before it is offered to the receiver.
        /// </summary>
        public event EventHandler<BytestreamPacketEventArgs> BeforePacketSend;

        /// <summary>
        /// Raised when sending a packet has ended, with its outcome.
        /// </summary>
        public event EventHandler<BytestreamPacketEventArgs> AfterPacketSend;

        /// <summary>
        /// Sends <paramref name="packet"/> to its To address over a new bytestream, on a worker thread;
        /// the events report what becomes of it.
        /// </summary>
        public void StreamPacketAsync(AbstractMessagePacket packet, Session session)
        {
            byte[] data = Encoding.UTF8.GetBytes(packet.GetXML());
            var stream = new DirectConnectBytestream(Guid.NewGuid().ToString("N"), session, session.ClientJID, data.Length);
            register(stream);
            ThreadPool.QueueUserWorkItem(state => send(packet, data, stream));
        }

        /// <summary>
        /// Ends the sending over the bytestream <paramref name="streamID"/>; it then ends as Failed.
        /// </summary>
        public void CancelCurrentSendPacketStream(string streamID)
        {
            DirectConnectBytestream stream;
            lock (_streams)
                _streams.TryGetValue(streamID, out stream);
            if (stream == null)
                throw new ArgumentException("No bytestream '" + streamID + "' is open.", "streamID");
            stream.Close();
        }

        /// <summary>
        /// Accepts the bytestream <paramref name="request"/> offers; its stream host comes next as a
        /// DirectConnectIncomingRequest.
        /// </summary>
        public void ReceiveBytestream(DirectConnectStreamInitiationRequest request, Session session)
        {
            register(new DirectConnectBytestream(request.StreamID, session, request.From, request.Size));
            session.SendAndForget(new IQResultResponse(request));
        }

        /// <summary>
        /// Connects to the stream host <paramref name="request"/> names, on a worker thread, and hands
        /// the packet read from it to the handlers of the session that accepted the stream.
        /// </summary>
        public void PrepareToReceive(DirectConnectIncomingRequest request)
        {
            DirectConnectBytestream stream;
            lock (_streams)
                _streams.TryGetValue(request.StreamID, out stream);
            if (stream == null)
                throw new ArgumentException("The bytestream '" + request.StreamID + "' was not accepted.", "request");
            ThreadPool.QueueUserWorkItem(state => receive(request, stream));
        }

        private void send(AbstractMessagePacket packet, byte[] data, DirectConnectBytestream stream)
        {
            bool successful = false;
            try
            {
                raise(BeforePacketSend, new BytestreamPacketEventArgs(packet, stream, null));
                Session session = stream.Session;

                // The receiver's answer names its full address, which the stream's SOCKS 5 address is made of.
                Packet accepted = session.Send(new DirectConnectStreamInitiationRequest(packet.To, stream.StreamID, data.Length));
                JabberID target = accepted != null && accepted.From != null ? accepted.From : packet.To;

                var listener = new TcpListener(session.LocalAddress, 0);
                listener.Start();
                stream.Attach(listener, null);
                string address = socksAddress(stream.StreamID, session.ClientJID, target);
                // The receiver answers the stream host offer only after its SOCKS 5 handshake, so the
                // handshake runs while the offer waits for that answer.
                Task<TcpClient> accepting = Task.Run(() => acceptSocks5(listener, address, stream));
                var endPoint = (IPEndPoint)listener.LocalEndpoint;
                session.Send(new DirectConnectIncomingRequest(target, stream.StreamID, session.ClientJID, endPoint.Address.ToString(), endPoint.Port));
                if (!accepting.Wait(CONNECT_TIMEOUT_MS))
                    throw new Coversant.SoapBox.Base.TimeoutException("The receiver did not connect to the bytestream.");

                NetworkStream network = accepting.Result.GetStream();
                for (int offset = 0; offset < data.Length; offset += CHUNK_SIZE)
                {
                    int count = Math.Min(CHUNK_SIZE, data.Length - offset);
                    network.Write(data, offset, count);
                    raise(Data, new PercentCompleteDataEventArgs(stream, BytestreamDataDirection.MessageReceived, percent(offset + count, data.Length)));
                }
                network.Flush();
                successful = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Sending over bytestream " + stream.StreamID + " failed: " + ex.Message);
            }
            finally
            {
                unregister(stream);
                stream.Close();
                raise(AfterPacketSend, new BytestreamPacketEventArgs(packet, stream, successful ? BytestreamPacketStatus.Successful : BytestreamPacketStatus.Failed));
            }
        }

        private static TcpClient acceptSocks5(TcpListener listener, string address, DirectConnectBytestream stream)
        {
            TcpClient client = listener.AcceptTcpClient();
            stream.Attach(null, client);
            listener.Stop();
            NetworkStream network = client.GetStream();

            byte[] greeting = readExactly(network, 2);
            byte[] methods = readExactly(network, greeting[1]);
            if (greeting[0] != 5 || Array.IndexOf(methods, (byte)0) < 0)
                throw new IOException("The receiver does not speak SOCKS 5 without authentication.");
            network.Write(new byte[] { 5, 0 }, 0, 2);

            byte[] head = readExactly(network, 5);
            string requested = Encoding.ASCII.GetString(readExactly(network, head[4]));
            readExactly(network, 2);
            if (head[1] != 1 || head[3] != 3 || requested != address)
            {
                network.Write(new byte[] { 5, 2, 0, 1, 0, 0, 0, 0, 0, 0 }, 0, 10);
                throw new IOException("The receiver asked for another bytestream.");
            }
            byte[] name = Encoding.ASCII.GetBytes(address);
            var reply = new MemoryStream();
            reply.Write(new byte[] { 5, 0, 0, 3, (byte)name.Length }, 0, 5);
            reply.Write(name, 0, name.Length);
            reply.Write(new byte[] { 0, 0 }, 0, 2);
            network.Write(reply.ToArray(), 0, (int)reply.Length);
            return client;
        }

        private void receive(DirectConnectIncomingRequest request, DirectConnectBytestream stream)
        {
            Session session = stream.Session;
            try
            {
                var client = new TcpClient();
                stream.Attach(null, client);
                client.Connect(request.Host, request.Port);
                NetworkStream network = client.GetStream();
                ProxyConnector.ConnectThroughSocks5(network, socksAddress(stream.StreamID, stream.Initiator, session.ClientJID), 0, null, null);
                session.SendAndForget(new IQResultResponse(request));

                var content = new MemoryStream();
                var buffer = new byte[CHUNK_SIZE];
                int read;
                while ((read = network.Read(buffer, 0, buffer.Length)) > 0)
                {
                    content.Write(buffer, 0, read);
                    raise(Data, new PercentCompleteDataEventArgs(stream, BytestreamDataDirection.MessageReceived, percent(content.Length, stream.Size)));
                }

                var document = new XmlDocument();
                document.LoadXml(Encoding.UTF8.GetString(content.ToArray()));
                Packet packet = session.Factory.CreatePacket(document.DocumentElement);
                if (packet != null)
                    session.DispatchNow(packet);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Receiving over bytestream " + stream.StreamID + " failed: " + ex.Message);
            }
            finally
            {
                unregister(stream);
                stream.Close();
                session.ReportBytestreamClosed();
            }
        }

        /// <summary>
        /// The SOCKS 5 host name of a bytestream: SHA-1 of stream id, initiator and target, in hex (XEP-0065).
        /// </summary>
        private static string socksAddress(string streamID, JabberID initiator, JabberID target)
        {
            using (var sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(streamID + initiator.FullJabberID + target.FullJabberID));
                var hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }

        private static int percent(long done, long total)
        {
            return total <= 0 ? 100 : (int)Math.Min(100, done * 100 / total);
        }

        private static byte[] readExactly(System.IO.Stream stream, int count)
        {
            var buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read <= 0)
                    throw new IOException("The bytestream closed during its handshake.");
                done += read;
            }
            return buffer;
        }

        private void register(DirectConnectBytestream stream)
        {
            lock (_streams)
                _streams[stream.StreamID] = stream;
        }

        private void unregister(DirectConnectBytestream stream)
        {
            lock (_streams)
                _streams.Remove(stream.StreamID);
        }

        private void raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler == null)
                return;
            try
            {
                handler(this, args);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Bytestream event handler failed: " + ex);
            }
        }
    }
}
