// Part of the stand-in for Coversant.SoapBox.Core.Bytestreams (Coversant.SoapBox): one direct TCP
// bytestream (XEP-0065) between two clients, identified by its stream id.

using System.Net.Sockets;
using Coversant.SoapBox.Base;

namespace Coversant.SoapBox.Core.Bytestreams
{
    /// <summary>
    /// A bytestream and its connection.
    /// </summary>
    public sealed class DirectConnectBytestream
    {
        private readonly object _syncRoot = new object();
        private TcpListener _listener;
        private TcpClient _client;
        private bool _closed;

        internal DirectConnectBytestream(string streamID, Session session, JabberID initiator, long size)
        {
            StreamID = streamID;
            Session = session;
            Initiator = initiator;
            Size = size;
        }

        /// <summary>
        /// The stream id (the sid of XEP-0065).
        /// </summary>
        public string StreamID { get; private set; }

        internal Session Session { get; private set; }

        internal JabberID Initiator { get; private set; }

        /// <summary>
        /// The number of bytes the stream carries.
        /// </summary>
        internal long Size { get; private set; }

        /// <summary>
        /// Remembers the listener or connection of the stream so that Close ends it; one given after
        /// Close is closed at once.
        /// </summary>
        internal void Attach(TcpListener listener, TcpClient client)
        {
            lock (_syncRoot)
            {
                _listener = listener ?? _listener;
                _client = client ?? _client;
                if (!_closed)
                    return;
            }
            Close();
        }

        internal void Close()
        {
            lock (_syncRoot)
            {
                _closed = true;
                if (_listener != null)
                    _listener.Stop();
                if (_client != null)
                    _client.Close();
            }
        }
    }
}
