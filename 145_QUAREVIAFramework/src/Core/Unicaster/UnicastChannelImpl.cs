/*
 * Keeps one TCP connection to a server system and exchanges length-prefixed frames over it. Start
 * makes the first attempt on the caller's thread; a reading thread raises OnMessageArrived for
 * each frame, and when reading ends without disposal it closes the connection, marks it Broken and
 * runs the reconnect loop itself. The session info provider is asked for an address before every
 * attempt, and a null answer stops all trying. Every state change is reported through
 * OnConnectionQuality, and Dispose ends both the reading and the reconnect loop.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Framework.Core.TransportContract;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Communication;
using QUAREVIA.Framework.Service.Queuing;

namespace QUAREVIA.Framework.Core.Unicaster
{
    /// <summary>
    /// A TCP connection to one server system. Each message travels as a frame: its length
    /// (4 bytes, little endian), its payload data type (1 byte) and its bytes. A lost connection
    /// is made again every reconnect interval, with the address the session info request gives
    /// for a failover; once it is back, <see cref="OnFailover"/> reports the failover completed.
    /// </summary>
    public sealed class UnicastChannelImpl : IUnicastChannel, IDisposable
    {
        /// <summary>
        /// Guards _disposed and the installing of a new client, so a connect that races with
        /// Dispose closes its client instead of installing it.
        /// </summary>
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Serializes frame writes so frames from two senders never interleave; closeConnection
        /// takes it too, so the stream is not closed halfway through a write.
        /// </summary>
        private readonly object _sendSyncRoot = new object();
        /// <summary>
        /// The reconnect loop waits on this event, so setting it ends the wait at once rather than
        /// after the interval.
        /// </summary>
        private readonly ManualResetEvent _disposedEvent = new ManualResetEvent(false);
        private readonly SystemTypeCode _endPointSystemType;
        private readonly Func<SessionInfoRequestReason, bool, SessionInfo> _sessionInfoProvider;
        private readonly TimeSpan _reconnectInterval;
        private TcpClient _client;
        private Stream _stream;
        private ConnectionStatus _connectionState = ConnectionStatus.Disconnected;
        /// <summary>
        /// Passed to the session info provider on each request; it starts true, becomes false after
        /// a failed connect and true again after a successful one.
        /// </summary>
        private bool _lastAttemptSuccessful = true;
        private bool _disposed;

        /// <summary>
        /// Creates the channel; <paramref name="sessionInfoProvider"/> gives the address to connect
        /// to for a reason and whether the previous attempt succeeded, or null to give up.
        /// </summary>
        internal UnicastChannelImpl(SystemTypeCode endPointSystemType, Func<SessionInfoRequestReason, bool, SessionInfo> sessionInfoProvider, TimeSpan reconnectInterval)
        {
            _endPointSystemType = endPointSystemType;
            _sessionInfoProvider = QUAREVIAUtils.EnsureArgumentNotNull(sessionInfoProvider, "sessionInfoProvider");
            _reconnectInterval = reconnectInterval;
        }

        /// <inheritdoc />
        public event EventHandler<ChannelClosedEventArgs> OnClose;

        /// <inheritdoc />
        public event EventHandler<ChannelQualityEventArgs> OnConnectionQuality;

        /// <inheritdoc />
        public event EventHandler<ChannelFailoverEventArgs> OnFailover;

        /// <summary>Raised on the channel's reading thread for each message received.</summary>
        public event EventHandler<MessageArrivedEventArgs> OnMessageArrived;

        /// <inheritdoc />
        public ConnectionStatus ConnectionState
        {
            get { return _connectionState; }
        }

        /// <inheritdoc />
        public SystemTypeCode EndPointSystemType
        {
            get { return _endPointSystemType; }
        }

        /// <inheritdoc />
        public void SendMessage(byte[] message, PayloadDataType payloadDataType)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(message, "message");

            lock (_sendSyncRoot)
            {
                Stream stream = _stream;
                if (stream == null || _connectionState != ConnectionStatus.Connected)
                {
                    throw new InvalidOperationException(string.Format("The channel to {0} is not connected ({1}).", _endPointSystemType, _connectionState));
                }

                // For a 3-byte message the frame is 8 bytes: bytes 0 to 3 hold 3 in this machine's
                // byte order (03 00 00 00 on a little-endian machine), byte 4 the payload type and
                // bytes 5 to 7 the message.
                var frame = new byte[message.Length + 5];
                BitConverter.GetBytes(message.Length).CopyTo(frame, 0);
                frame[4] = (byte)payloadDataType;
                message.CopyTo(frame, 5);
                stream.Write(frame, 0, frame.Length);
                stream.Flush();
            }
        }

        /// <summary>Closes the connection; the channel connects no more.</summary>
        public void Dispose()
        {
            // Setting the flag and the event under _syncRoot means connect sees the disposal
            // before it installs a client, and a second call returns here, so OnClose is raised
            // only once.
            lock (_syncRoot)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;
                _disposedEvent.Set();
            }

            // Closing the client ends the blocked read in read() with an exception or end of
            // stream; read then sees _disposed and returns without reconnecting.
            closeConnection();
            setState(ConnectionStatus.Disconnected);
            EventsHelper.InvokeEventHandler(OnClose, this, new ChannelClosedEventArgs());
        }

        /// <summary>
        /// Connects for the first time; when that fails, goes on trying in the background.
        /// </summary>
        internal void Start()
        {
            // Only this first attempt uses StartBalance; every later attempt from reconnect asks
            // with Failover.
            if (!connect(SessionInfoRequestReason.StartBalance))
            {
                startThread(reconnect, "reconnect");
            }
        }

        private bool connect(SessionInfoRequestReason reason)
        {
            SessionInfo sessionInfo = _sessionInfoProvider(reason, _lastAttemptSuccessful);
            if (sessionInfo == null)
            {
                // Failed is the state that makes the reconnect loop stop.
                setState(ConnectionStatus.Failed);
                return false;
            }

            setState(ConnectionStatus.Connecting);
            var client = new TcpClient();
            try
            {
                Log.Info("[UnicastChannelImpl.connect] Connecting to {0} at {1}:{2} ({3}).", _endPointSystemType, sessionInfo.HostName, sessionInfo.Port, reason);
                client.Connect(sessionInfo.HostName, sessionInfo.Port);
            }
            catch (Exception ex) when (ex is SocketException || ex is ArgumentException)
            {
                Log.Warn("[UnicastChannelImpl.connect] Connection to {0} at {1}:{2} failed: {3}", _endPointSystemType, sessionInfo.HostName, sessionInfo.Port, ex.Message);
                client.Close();
                // The next request to the provider learns that this attempt failed; the Broken
                // state lets the reconnect loop keep trying.
                _lastAttemptSuccessful = false;
                setState(ConnectionStatus.Broken);
                return false;
            }

            lock (_syncRoot)
            {
                if (_disposed)
                {
                    client.Close();
                    return false;
                }

                _client = client;
                _stream = client.GetStream();
            }

            _lastAttemptSuccessful = true;
            // The reading thread starts before the state becomes Connected, so a message can
            // arrive before OnConnectionQuality reports the connection.
            startThread(read, "read");
            setState(ConnectionStatus.Connected);
            return true;
        }

        private void read()
        {
            // Each reading thread keeps the stream it started with; a later connection gets a new
            // stream and its own thread.
            Stream stream = _stream;
            try
            {
                var header = new byte[5];
                // The loop ends when the peer closes the stream partway through a header or a
                // message.
                while (readExactly(stream, header))
                {
                    // A length of zero gives an empty message, which readExactly accepts at once.
                    var message = new byte[BitConverter.ToInt32(header, 0)];
                    if (!readExactly(stream, message))
                    {
                        break;
                    }

                    // The source id is 0 for every message from this channel.
                    EventsHelper.InvokeEventHandler(OnMessageArrived, this, new MessageArrivedEventArgs(message, (PayloadDataType)header[4], 0));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException)
            {
                Log.Debug("[UnicastChannelImpl.read] Reading from {0} ended: {1}", _endPointSystemType, ex.Message);
            }

            if (_disposed)
            {
                return;
            }

            Log.Warn("[UnicastChannelImpl.read] The connection to {0} is lost.", _endPointSystemType);
            closeConnection();
            setState(ConnectionStatus.Broken);
            // Reconnecting runs on this reading thread; once a connection succeeds, a new reading
            // thread takes over and this one ends.
            reconnect();
        }

        private void reconnect()
        {
            // WaitOne returns true only when disposed; otherwise it times out, so the first
            // attempt comes one full interval (5000 ms by default) after the loss.
            while (!_disposedEvent.WaitOne(_reconnectInterval))
            {
                if (connect(SessionInfoRequestReason.Failover))
                {
                    EventsHelper.InvokeEventHandler(OnFailover, this, new ChannelFailoverEventArgs(UnicasterFailoverState.Completed));
                    return;
                }

                // Failed comes only from a null answer of the provider; a socket failure leaves
                // the state Broken and the loop goes on.
                if (_connectionState == ConnectionStatus.Failed)
                {
                    return;
                }
            }
        }

        private static bool readExactly(Stream stream, byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                // Read may return fewer bytes than asked, so the loop adds them up; 0 means the
                // stream has ended.
                int count = stream.Read(buffer, offset, buffer.Length - offset);
                if (count == 0)
                {
                    return false;
                }

                offset += count;
            }

            return true;
        }

        private void closeConnection()
        {
            lock (_sendSyncRoot)
            {
                if (_client != null)
                {
                    _client.Close();
                }

                _client = null;
                _stream = null;
            }
        }

        private void setState(ConnectionStatus state)
        {
            // Raising only on a real change keeps repeated Broken states from reporting again.
            if (_connectionState == state)
            {
                return;
            }

            _connectionState = state;
            EventsHelper.InvokeEventHandler(OnConnectionQuality, this, new ChannelQualityEventArgs(this));
        }

        private void startThread(ThreadStart start, string purpose)
        {
            // A background thread does not keep the process alive at exit.
            var thread = new Thread(start) { IsBackground = true, Name = string.Format("Unicast channel to {0}: {1}", _endPointSystemType, purpose) };
            thread.Start();
        }
    }
}
