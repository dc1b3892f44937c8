using System;

namespace QUAREVIA.News.OBVONIA.ApplicationWrapperContract
{
    /// <summary>
    /// Arguments of a change of the connection to the news service.
    /// </summary>
    public sealed class ConnectionStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        /// <param name="connectionStatus">The new state of the connection.</param>
        public ConnectionStatusChangedEventArgs(ConnectionStatus connectionStatus)
        {
            ConnectionStatus = connectionStatus;
        }

        /// <summary>
        /// The new state of the connection.
        /// </summary>
        public ConnectionStatus ConnectionStatus { get; private set; }
    }
}
