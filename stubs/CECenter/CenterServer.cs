// Stand-in for the customer experience center: the .NET Remoting TCP server the agent, its
// launcher and the support tools call (tcp://<address>:<port>/ICenterActionHandler). It listens on
// 127.0.0.1 only and serves a CenterActionHandler over a data folder.

using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

using QUAREVIA.CustomerExperience.Common;

namespace CECenter
{
    /// <summary>
    /// The center stand-in's server: a TCP server channel on 127.0.0.1 with the action handler
    /// published under the name the agent asks for.
    /// </summary>
    public sealed class CenterServer : IDisposable
    {
        private readonly CenterActionHandler _handler;
        private TcpServerChannel _channel;

        /// <summary>
        /// Creates the server over a data folder (see <see cref="CenterActionHandler"/>).
        /// </summary>
        public CenterServer(string dataDirectory)
        {
            _handler = new CenterActionHandler(dataDirectory);
        }

        /// <summary>
        /// Gets the port the server listens on once started.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// Gets the action handler the server publishes.
        /// </summary>
        public CenterActionHandler Handler
        {
            get { return _handler; }
        }

        /// <summary>
        /// Starts listening on 127.0.0.1 at the given port.
        /// </summary>
        public void Start(int port)
        {
            var properties = new Hashtable();
            // Its own channel name, so that the agent's client channel ("tcp") can live in the
            // same process.
            properties["name"] = "CECenter";
            properties["port"] = port;
            properties["bindTo"] = "127.0.0.1";
            var formatter = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };

            _channel = new TcpServerChannel(properties, formatter);
            ChannelServices.RegisterChannel(_channel, false);
            RemotingServices.Marshal(_handler, typeof(ICenterActionHandler).Name, typeof(ICenterActionHandler));
            Port = port;
        }

        /// <summary>
        /// Stops listening.
        /// </summary>
        public void Dispose()
        {
            if (_channel != null)
            {
                RemotingServices.Disconnect(_handler);
                _channel.StopListening(null);
                ChannelServices.UnregisterChannel(_channel);
                _channel = null;
            }
        }
    }
}
