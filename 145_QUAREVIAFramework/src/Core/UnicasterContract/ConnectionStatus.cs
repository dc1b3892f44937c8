namespace QUAREVIA.Framework.Core.UnicasterContract
{
    /// <summary>
    /// State of a unicast channel's connection.
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>Not connected.</summary>
        Disconnected,

        /// <summary>Connecting.</summary>
        Connecting,

        /// <summary>Connected; authenticating.</summary>
        AuthenticationInProgress,

        /// <summary>Authenticated; initializing the communication.</summary>
        CommunicationsInitializing,

        /// <summary>Connected and ready.</summary>
        Connected,

        /// <summary>Same as <see cref="Connected"/>.</summary>
        ksConnected = Connected,

        /// <summary>The connection failed.</summary>
        Failed,

        /// <summary>The connection broke.</summary>
        Broken
    }
}
